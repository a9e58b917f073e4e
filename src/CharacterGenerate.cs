/*
 * Dresses a character from its table entry: SetCharacter looks up the kind in JsonDataManager's
 * characterDic, turns each part's string into its enum with CommonUtil.EnumParse, and hands it to
 * one setter per slot. Each setter shows or hides that slot's UISprite, picks its sprite name and
 * resizes it with MakePixelPerfect. SetDepth and SetAlpha then act on all ten sprites at once,
 * including leg and eye, which SetCharacter never changes. Every sprite field a call touches must
 * be assigned before that call.
 */
using UnityEngine;

//------------------------------------------------------------------
//
//	캐릭터 정보 기반 캐릭터 곷비 입히기
//
//------------------------------------------------------------------

public class CharacterGenerate : MonoBehaviour 
{
	public UISprite bodySprite;
	public UISprite wingSprite;
	public UISprite legSprite;
	public UISprite eyeSprite;

	public UISprite sideSprite;
	public UISprite backSprite;
	public UISprite glassSprite;
	public UISprite hatSprite;
	public UISprite maskSprite;
	public UISprite shoesSprite;
	/// <summary>
	/// Last kind passed to SetCharacter; it stays 0 until the first call.
	/// </summary>
	int kind;
	public int Kind { get { return kind;}}
	public void SetCharacter(int _kind)
	{
		kind = _kind;
		// kind is stored before the lookup, so Kind reports the new value even if a parse below
		// throws and leaves only the earlier slots changed.
		var info = Singleton<JsonDataManager>.Instance.characterDic[kind];
		
		// Each part string must match an enum member name exactly, since Enum.Parse here is
		// case-sensitive, or an ArgumentException stops the remaining slots from being set; bag1
		// feeds the side sprite and bag2 the back sprite.
		SetBody(CommonUtil.EnumParse<BODY_TYPE>(info.character_body));
		SetWing(CommonUtil.EnumParse<WING_TYPE>(info.character_wing));
		SetBag1(CommonUtil.EnumParse<SIDE_TYPE>(info.character_bag1));
		SetBag2(CommonUtil.EnumParse<BACK_TYPE>(info.character_bag2));
		SetGlass(CommonUtil.EnumParse<GLASS_TYPE>(info.character_glass));
		SetHat(CommonUtil.EnumParse<HAT_TYPE>(info.character_hat));
		SetMask(CommonUtil.EnumParse<MASK_TYPE>(info.character_mask));
		SetShoes(CommonUtil.EnumParse<SHOES_TYPE>(info.character_shoose));
	}

	//------------------------------------------------------------------
	//
	//	Ordered Sprite Depth
	//
	//------------------------------------------------------------------
	public void SetDepth(int depth)
	{
		// Adds depth to each sprite's current depth instead of setting it, so the parts keep their
		// relative layering; calls stack, e.g. a hat at 5 becomes 15 after SetDepth(10) and 25
		// after a second call.
		SettingDepth(ref bodySprite, depth);
		SettingDepth(ref wingSprite, depth);
		SettingDepth(ref legSprite, depth);
		SettingDepth(ref eyeSprite, depth);

		SettingDepth(ref sideSprite, depth);
		SettingDepth(ref backSprite, depth);
		SettingDepth(ref glassSprite, depth);
		SettingDepth(ref hatSprite, depth);
		SettingDepth(ref maskSprite, depth);
		SettingDepth(ref shoesSprite, depth);
	}

	//------------------------------------------------------------------
	//
	//	Ectra 도우미 - 캐릭터 액션시 캐릭터 개별적으로 알파값 조정
	//
	//------------------------------------------------------------------
	public void SetAlpha(float value)
	{
		// Sets the same alpha on all ten parts so a fading character stays uniform; parts disabled
		// by a NONE type stay hidden whatever the alpha.
		bodySprite.alpha = value;
		wingSprite.alpha = value;
		sideSprite.alpha = value;
		backSprite.alpha = value;
		glassSprite.alpha = value;
		hatSprite.alpha = value;
		maskSprite.alpha = value;
		shoesSprite.alpha = value;
		legSprite.alpha = value;
		eyeSprite.alpha = value;
	}

	//------------------------------------------------------------------
	//
	//	Private Method
	//
	//------------------------------------------------------------------
	void SettingDepth(ref UISprite sprite, int depth)
	{
		// Negative values move the sprite back; no clamping is done.
		sprite.depth += depth;
	}

	protected void SetBody(BODY_TYPE bodyType)
	{
		// NONE disables the sprite but leaves its old spriteName, and a value with no case leaves
		// both enabled and spriteName as they were; the other setters follow the same pattern.
		switch (bodyType)
		{
		case BODY_TYPE.NONE:
			bodySprite.enabled = false;
			break;
		case BODY_TYPE.NORMAL_TYPE:
			bodySprite.enabled = true;
			bodySprite.spriteName = "body_1";
			break;
		}
		// Runs even for NONE, resizing the widget to its current sprite's native size whether or
		// not it is shown.
		bodySprite.MakePixelPerfect();
	}

	protected void SetWing(WING_TYPE wingType)
	{
		switch (wingType)
		{
		case WING_TYPE.NONE:
			wingSprite.enabled = false;
			break;
		case WING_TYPE.NORMAL_TYPE:
			wingSprite.enabled = true;
			wingSprite.spriteName = "wing_1";
			break;
		}
		wingSprite.MakePixelPerfect();
	}

	protected void SetBag1(SIDE_TYPE type)
	{
		switch (type)
		{
		case SIDE_TYPE.NONE:
			sideSprite.enabled = false;
			break;
		case SIDE_TYPE.GREEN_SNAP_BAG:
			sideSprite.enabled = true;
			sideSprite.spriteName = "bag_1_1";
			break;
		case SIDE_TYPE.RED_SNAP_BAG:
			sideSprite.enabled = true;
			sideSprite.spriteName = "bag_1_2";
			break;
		case SIDE_TYPE.BLUE_SNAP_BAG:
			sideSprite.enabled = true;
			sideSprite.spriteName = "bag_1_3";
			break;
		case SIDE_TYPE.PUPLE_SNAP_BAG:
			sideSprite.enabled = true;
			sideSprite.spriteName = "bag_1_4";
			break;
		}
		sideSprite.MakePixelPerfect();
	}

	protected void SetBag2(BACK_TYPE type)
	{
		switch (type)
		{
		case BACK_TYPE.NONE:
			backSprite.enabled = false;
			break;
		case BACK_TYPE.GREEN_BAG:
			backSprite.enabled = true;
			backSprite.spriteName = "bag_2_1";
			break;
		case BACK_TYPE.RED_BAG:
			backSprite.enabled = true;
			backSprite.spriteName = "bag_2_2";
			break;
		case BACK_TYPE.BLUE_BAG:
			backSprite.enabled = true;
			backSprite.spriteName = "bag_2_3";
			break;
		case BACK_TYPE.BLACK_BAG:
			backSprite.enabled = true;
			backSprite.spriteName = "bag_2_4";
			break;
		}
		backSprite.MakePixelPerfect();
	}
	
	protected void SetGlass(GLASS_TYPE type)
	{
		switch (type)
		{
		case GLASS_TYPE.NONE:
			glassSprite.enabled = false;
			break;
		case GLASS_TYPE.NORMAL_GLASS:
			glassSprite.enabled = true;
			glassSprite.spriteName = "eyeglasses_1";
			break;
		case GLASS_TYPE.SUN_GLASS:
			glassSprite.enabled = true;
			glassSprite.spriteName = "eyeglasses_1_2";
			break;
		case GLASS_TYPE.PINK_GLASS:
			glassSprite.enabled = true;
			glassSprite.spriteName = "eyeglasses_1_3";
			break;
		}
		glassSprite.MakePixelPerfect();
	}

	/// <summary>
	/// NORMAL_HAT uses the bare name hat while the others add suffixes, so a new hat needs its own
	/// case with a matching atlas name.
	/// </summary>
	protected void SetHat(HAT_TYPE type)
	{
		switch (type)
		{
		case HAT_TYPE.NONE:
			hatSprite.enabled = false;
			break;
		case HAT_TYPE.NORMAL_HAT:
			hatSprite.enabled = true;
			hatSprite.spriteName = "hat";
			break;
		case HAT_TYPE.YELLOW_CAP:
			hatSprite.enabled = true;
			hatSprite.spriteName = "hat_1";
			break;
		case HAT_TYPE.STRAW_HAT:
			hatSprite.enabled = true;
			hatSprite.spriteName = "hat_2";
			break;
		case HAT_TYPE.BLUE_RIBBON_STRAW_HAT:
			hatSprite.enabled = true;
			hatSprite.spriteName = "hat_2_1";
			break;
		}
		hatSprite.MakePixelPerfect();
	}

	protected void SetMask(MASK_TYPE type)
	{
		switch (type)
		{
		case MASK_TYPE.NONE:
			maskSprite.enabled = false;
			break;
		case MASK_TYPE.NORMAL_MASK:
			maskSprite.enabled = true;
			maskSprite.spriteName = "mask_1";
			break;
		case MASK_TYPE.WHITE_MASK:
			maskSprite.enabled = true;
			maskSprite.spriteName = "mask_2";
			break;
		case MASK_TYPE.GAS_MASK:
			maskSprite.enabled = true;
			maskSprite.spriteName = "mask_3";
			break;
		case MASK_TYPE.BEAR_MASK:
			maskSprite.enabled = true;
			maskSprite.spriteName = "mask1_1";
			break;
		case MASK_TYPE.MOUTH_MASK:
			maskSprite.enabled = true;
			maskSprite.spriteName = "mask1_2";
			break;
		}
		maskSprite.MakePixelPerfect();
	}

	protected void SetShoes(SHOES_TYPE type)
	{
		switch (type)
		{
		case SHOES_TYPE.NONE:
			shoesSprite.enabled = false;
			break;
		case SHOES_TYPE.NORMAL_SHOES:
			shoesSprite.enabled = true;
			shoesSprite.spriteName = "shoes";
			break;
		case SHOES_TYPE.SLIPPER_SHOES:
			shoesSprite.enabled = true;
			shoesSprite.spriteName = "shoes_2";
			break;
		case SHOES_TYPE.RED_SHOES:
			shoesSprite.enabled = true;
			shoesSprite.spriteName = "shoes_3";
			break;
		}
		shoesSprite.MakePixelPerfect();
	}
}
