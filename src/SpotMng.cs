using UnityEngine;
using System.Collections.Generic;

public class SpotMng : MonoBehaviour
{
  public UISprite sprite;
  public UISprite bgSprite;
  public GameObject[] arrowArray;
  public TweenPosition tweenPosition;
  public List<SPOT_STRUCT> spotList = new List<SPOT_STRUCT>();
  public void EnableSpot(bool isEnable)
  {
    gameObject.SetActive(isEnable);
  }
  public void SetCharacterSprite(string str)
  {
    SetEnableSprite(true);
    sprite.spriteName = str;
    sprite.MakePixelPerfect();
  }
  //튜토리얼에 카피캣 상황판 나올때 쓰다듬는 이미지가 있는데 비활성화 시키기 위해 사용중
  public void SetEnableSprite(bool isEnable)
  {
    sprite.enabled = isEnable;
  }
  /// <summary>
  /// 가이드 화살표 끄고 키고할 때 사용
  /// </summary>
  public void CloseArrow()
  {
    // The background and arrows exclude each other: the background shows again whenever all arrows
    // are hidden.
    bgSprite.enabled = true;
    for (int i = 0; i < arrowArray.Length; i++)
    {
      arrowArray[i].gameObject.SetActive(false);
    }
  }
  /// <summary>
  /// direction, position에 포커싱된 화살표 키는 요소
  /// </summary>
  /// <param name="position">Position.</param>
  /// <param name="direction">Direction.</param>
  public void OnEnableArrow(Vector2 position, ARROW_DIRECTION direction)
  {
    bgSprite.enabled = false;
    // ARROW_DIRECTION value indexes arrowArray, so the array order must match the enum.
    arrowArray[(int)direction].transform.localPosition = position;
    arrowArray[(int)direction].gameObject.SetActive(true);
  }
  /// <summary>
  /// 하이라이트 되는 UISprite의 width, height 설정
  /// </summary>
  /// <param name="width">Width.</param>
  /// <param name="height">Height.</param>
  public void SetSpriteSize(int width, int height)
  {
    sprite.width = width;
    sprite.height = height;
  }
  /// <summary>
  /// 포커스 기능, 포커스를 주고자 하는 오브젝트의 위치를 계산해 주는 요소
  /// </summary>
  /// <param name="trans">원래 소속되어 있던 트랜스폼</param>
  /// <param name="go">포커스를 가고자 하는 오브젝트</param>
  public void SetSpot(Transform trans, GameObject go)
  {
    SPOT_STRUCT spot;
    spot = new SPOT_STRUCT();
    spot.origiralTransform = trans;
    spot.targetObj = go;
    // Moved under this object so it draws inside the spotlight; ResetSpot returns it to trans.
    spot.targetObj.transform.parent = transform;
    // Toggled off and on so the moved widget rebuilds under its new parent.
    spot.targetObj.SetActive(false);
    spot.targetObj.SetActive(true);
    spotList.Add(spot);
  }
  /// <summary>
  /// 포커스를 끔
  /// </summary>
  public void ResetSpot()
  {
    foreach (SPOT_STRUCT item in spotList)
    {
      item.targetObj.transform.parent = item.origiralTransform;
      item.targetObj.SetActive(false);
      item.targetObj.SetActive(true);
    }
    // Every spotted object must be restored before the list is cleared, or it stays under this
    // object.
    spotList.Clear();
  }
  /// <summary>
  /// 손가락 모양 하이라이트 포지션 설정
  /// </summary>
  /// <param name="vec"></param>
  public void SetTweenPosition(Vector3 vec)
  {
    tweenPosition.to = vec;
  }
  public void OnEnableFingerSprite(bool isEnable)
  {
    tweenPosition.gameObject.SetActive(isEnable);
  }
}
