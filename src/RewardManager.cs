/*
 * Runs a reward reveal as a chain of NGUI tweens. EnableEffect sets the item sprite and count and
 * plays tweenScale; its finish starts the lock tweens, whose last tween starts the top tweens,
 * whose last tween starts the bottom and item tweens together. Half a second into the item tween
 * the particle starts and the OK button appears. OnClickOK reverses the scale and flies the item
 * to the position registered for its kind; a second later it hides the object and runs the
 * callback passed to EnableEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager : MonoBehaviour
{
	public GameObject		objLock;
	public GameObject		objTop;
	public GameObject		objBot;
	public GameObject		objItem;
	public ParticleSystem	prt;
	
	private UITweener[]		tweenersLock;
	private UITweener[]		tweenersTop;
	private UITweener[]		tweenersBot;
	private UITweener[]		tweenersItem;

	public UIButton			buttonOK;
	public BunttonEvent		buttonEvent;

	public UITweener		tweenScale;
	public UISprite			itemSprite;
	public UILabel			itemLabel;

	private TweenPosition	itemTweenPosition;

	public CharacterGenerate character;

	/// <summary>
	/// Item positions in objItem's local space, keyed by "START", "END" and the ITEM_KIND names
	/// added through AddPosition.
	/// </summary>
	private Dictionary<string,	Vector3> dicItemPosition = new Dictionary<string, Vector3>();

	private readonly Vector3 itemStart = new Vector3(0f, -250f, 0f);
	private readonly Vector3 itemEnd = new Vector3(0f , 260f, 0f);

	private ITEM_KIND moveTarget = ITEM_KIND.NONE;

	void Awake()
	{
		transform.localPosition = Vector3.zero;

		tweenersLock = objLock.GetComponentsInChildren<UITweener>();
		tweenersTop = objTop.GetComponentsInChildren<UITweener>();
		tweenersBot = objBot.GetComponentsInChildren<UITweener>();
		tweenersItem = objItem.GetComponentsInChildren<UITweener>();

		// Each group hands over to the next from the finish of its last tween, in the order
		// GetComponentsInChildren returns them.
		if(tweenersLock.Length > 0)
		{
			tweenersLock[tweenersLock.Length - 1].AddOnFinished(PlayTweenTop);
		}
		if(tweenersTop.Length > 0)
		{
			tweenersTop[tweenersTop.Length - 1].AddOnFinished(PlayTweenBot);
			tweenersTop[tweenersTop.Length - 1].AddOnFinished(PlayTweenItem);
		}

		dicItemPosition.Add("START", itemStart);
		dicItemPosition.Add("END", itemEnd);

		ResetObj();

		itemTweenPosition = objItem.GetComponent<TweenPosition>();
	}

	void Start()
	{
		EventDelegate.Add(buttonOK.onClick, OnClickOK);
		tweenScale.AddOnFinished(PlayEffect);
		buttonOK.gameObject.SetActive(false);
	}

	public void ResetObj()
	{
		// PlayForward, ResetToBeginning and disabling together leave each tween at its starting
		// pose without playing it.
		foreach(UITweener tweener in tweenersLock)
		{
			tweener.PlayForward();
			tweener.ResetToBeginning();
			tweener.enabled = false;
		}
		foreach(UITweener tween in tweenersTop)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
			tween.enabled = false;
		}
		foreach(UITweener tween in tweenersBot)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
			tween.enabled = false;
		}
		foreach(UITweener tween in tweenersItem)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
			tween.enabled = false;
		}

		prt.Stop();

		// Pending particle or end calls from an earlier reveal are cancelled so they cannot fire
		// into the new one.
		if(IsInvoking())
		{
			CancelInvoke("PlayParticle");
			CancelInvoke("EndEffect");
		}
	}

	private void PlayTweenLock()
	{
		foreach(UITweener tweener in tweenersLock)
		{
			tweener.PlayForward();
			tweener.ResetToBeginning();
		}
	}
	private void PlayTweenTop()
	{
		foreach(UITweener tween in tweenersTop)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}
	private void PlayTweenBot()
	{
		foreach(UITweener tween in tweenersBot)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	private void PlayTweenItem()
	{
		// The path is reset on every reveal because MoveItem overwrites from and to.
		itemTweenPosition.from = dicItemPosition["START"];
		itemTweenPosition.to = dicItemPosition["END"];

		Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.GET_ITEM);

		foreach(UITweener tween in tweenersItem)
		{
			tween.PlayForward();
			tween.ResetToBeginning();
		}

		Invoke("PlayParticle", 0.5f);
	}

	private void PlayParticle()
	{
		prt.Play();
		buttonOK.gameObject.SetActive(true);
	}

	private void EndEffect()
	{
		// Cleared and hidden before the call, so the callback fires once per EnableEffect and a
		// callback that shows the next reward keeps it.
		BunttonEvent action = buttonEvent;
		buttonEvent = null;

		gameObject.SetActive(false);

		if(action != null)
		{
			action.Invoke();
		}
	}

	public void OnClickOK()
	{
		prt.Stop();
		DisableEffect();

		buttonOK.gameObject.SetActive(false);
		MoveItem();
		Invoke("EndEffect", 1f);
	}

	public void PlayEffect()
	{
		PlayTweenLock();
	}

	public void EnableEffect(EVENT_ITEM_TYPE kind, int itemCount = 1, BunttonEvent action = null)
	{
		gameObject.SetActive(true);

		ResetObj();

		// A numeric cast; the target's registered position is looked up by the name of the
		// ITEM_KIND with the same value.
		moveTarget = (ITEM_KIND)kind;
		
		character.gameObject.SetActive(false);

		switch(kind)
		{
		case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_TIMER:
			itemSprite.spriteName = "item_time_add";
			itemSprite.MakePixelPerfect();
			break;
		case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT:
			itemSprite.spriteName = "item_hint";
			itemSprite.MakePixelPerfect();
			break;
		case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN:
			itemSprite.spriteName = "item_return";
			itemSprite.MakePixelPerfect();
			break;
		case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_GOLD:
			itemSprite.spriteName = "gold";
			itemSprite.MakePixelPerfect();
			break;
		case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER:
			// A character reward blanks the item sprite and shows the character chosen by
			// itemCount, so no count label is shown.
			itemSprite.spriteName = "empty";
			character.gameObject.SetActive(true);
			character.SetCharacter(itemCount);
			break;
		}

		if(kind != EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER)
		{
			itemLabel.text = "x" + itemCount.ToString();
		}
		else
		{
			itemLabel.text = string.Empty;
		}

		// Clearing first keeps exactly one PlayEffect handler on the scale tween across repeated
		// reveals.
		tweenScale.onFinished.Clear();
		tweenScale.AddOnFinished(PlayEffect);
		tweenScale.PlayForward();
		tweenScale.ResetToBeginning();

		buttonEvent = action;
	}

	public void DisableEffect()
	{
		// Cleared before reversing so the closing tween does not restart the lock sequence.
		tweenScale.onFinished.Clear();
		tweenScale.PlayReverse();
	}

	/// <summary>
	/// Places objItem at the world position of trans so it can be read back in local space;
	/// Dictionary.Add throws if the kind is already registered.
	/// </summary>
	public void AddPosition(ITEM_KIND kind, Transform trans)
	{
		objItem.transform.position = trans.position;
		dicItemPosition.Add(kind.ToString(), objItem.transform.localPosition);
	}

	public void MoveItem()
	{
		if(moveTarget == ITEM_KIND.NONE)
			return;

		// Playing in reverse moves the item from its current spot to the registered position; for
		// an unregistered kind it moves back from END to START.
		if(dicItemPosition.ContainsKey(moveTarget.ToString()))
		{
			itemTweenPosition.to = objItem.transform.localPosition;
			itemTweenPosition.from = dicItemPosition[moveTarget.ToString()];
		}

		foreach(UITweener tween in tweenersItem)
		{
			tween.PlayReverse();
		}

		// Cleared so a second call does nothing until the next reveal.
		moveTarget = ITEM_KIND.NONE;
	}
}
