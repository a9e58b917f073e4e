/*
 * Keeps a pool of 30 TargetEffect clones and fires them one at a time, in round-robin order,
 * toward the mode's target position. targetLocalTrans works as a converter: SetEffect moves it to
 * a world position and reads back its local position. ResetStartPos moves it back to the infinity
 * or normal anchor. The setters pass sprite, scale and end callback to every pooled effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetEffectManager : Singleton<TargetEffectManager>
{
    public GameObject prefabObject;
    public Transform targetTransform;           //인피니티모드일때 위치
    public Transform targetNormalTransform;     //일반모드일때 위치
    public Transform targetLocalTrans;          // 날아가는 대상 위치
    public List<TargetEffect> targetEffects;
    int index;
    readonly int targetPoolSize = 30;
    
    protected override void Awake()
    {
        base.Awake();
        
        // Must run before the pool is built, because each clone takes the current local position
        // of targetLocalTrans as its end point.
        ResetStartPos();
        
        for (int i = 0; i < targetPoolSize; i++)
        {
            var clone = NGUITools.AddChild(gameObject, prefabObject);
            var targetEffect = clone.GetComponent<TargetEffect>();
            targetEffect.SetEndPos(targetLocalTrans.localPosition);
            targetEffect.gameObject.SetActive(false);
            // Every loop uses indexes 0 to 29, so the list is expected to be empty before Awake.
            targetEffects.Add(targetEffect);
        }
    }

    public void SetSprite(string name)
    {
        for (int i = 0; i < targetPoolSize; i++)
        {
            targetEffects[i].SetCharacter(name);
        }
    }

    public void SetScale(float scale)
    {
        for (int i = 0; i < targetPoolSize; i++)
        {
            targetEffects[i].SetScale(scale);
        }
    }

    public void SetEffect(Transform start)
    {
        // Setting the world position and reading localPosition converts start into the space of
        // targetLocalTrans's parent. targetLocalTrans stays there until ResetStartPos is called.
        targetLocalTrans.position = start.position;

        // Example: on the 31st call the index has wrapped to 0, so the first clone is handed a new
        // position again.
        targetEffects[index].movePosition(targetLocalTrans.localPosition);
        index++;
        if(index >= targetPoolSize)
        {
            index = 0;
        }
    }

    public void ResetStartPos()
    {
        if (GlobalManager.Instance.IsInfinty)
        {
            targetLocalTrans.position = targetTransform.position;
        }
        else
        {
            targetLocalTrans.position = targetNormalTransform.position;
        }
    }

    public void SetEndDelegate(ActionDelegate del)
    {
        for(int i = 0; i < targetPoolSize; i++)
        {
            targetEffects[i].SetEndAction(del);
        }
    }

    
}
