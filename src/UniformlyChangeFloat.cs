using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 匀速改变一个浮动值
/// </summary>
public class UniformlyChangeFloat
{
    /// <summary>
    /// 最大值
    /// </summary>
    public float maxFloat = 1;
    /// <summary>
    /// 最小值
    /// </summary>
    public float minFloat;
    /// <summary>
    /// 每次浮动的值
    /// </summary>
    public float deltaFloatValue = 0.1f;
    /// <summary>
    /// 是否使用次数
    /// </summary>
    public bool IsUseCount;
    /// <summary>
    /// 浮动的次数
    /// </summary>
    public int deltaFloatCount = 20;
    /// <summary>
    /// 到达最大值或最小值的次数达到该值时结束
    /// </summary>
    public int ChangeCount = 1;
    /// <summary>
    /// 是否增加
    /// </summary>
    private bool isAdd = true;
    /// <summary>
    /// 是否是第一次计算
    /// </summary>
    private bool isFirstCalc = true;
    /// <summary>
    /// 是否完成
    /// </summary>
    public bool IsFinish;
    /// <summary>
    /// 当前更改次数
    /// </summary>
    private int currentCount;
    /// <summary>
    /// 是否完成最小值的更改
    /// </summary>
    public bool IsMinFinish;
    /// <summary>
    /// 是否完成最大值的更改
    /// </summary>
    public bool IsMaxFinish;
    /// <summary>
    /// IsFinish was set while the value was away from the end-side bound; it is set again there.
    /// </summary>
    private bool isFinishPending;
    /// <summary>
    /// 重置方法
    /// </summary>
    public void Reset()
    {
        // IsMinFinish, IsMaxFinish and deltaFloatValue are not cleared here.
        isAdd = true;
        currentCount = 0;
        isFirstCalc = true;
        IsFinish = false;
        isFinishPending = false;
    }
    /// <summary>
    /// 均匀改变浮动值
    /// </summary>
    /// <param name="currentFloat"></param>
    /// <returns></returns>
    public float ChangeFloat(float currentFloat)
    {
        if (IsFinish == false)
        {
            if (isFirstCalc)
            {
                if (IsUseCount)
                {
                    // With IsUseCount, the step is the range split evenly; range 0..1 over 20
                    // steps gives 0.05.
                    deltaFloatValue = (maxFloat - minFloat) / deltaFloatCount;
                }
                isFirstCalc = false;
            }
            // Both checks use the value as it was updated, so one call can rise past max and then
            // come straight back down.
            if (currentFloat <= maxFloat && isAdd == true)
            {
                currentFloat = currentFloat + deltaFloatValue;
            }
            if (currentFloat >= minFloat && isAdd == false)
            {
                currentFloat = currentFloat - deltaFloatValue;
            }
            // Every touch of a bound increments currentCount; overshooting past a bound is not
            // clamped.
            if (currentFloat >= maxFloat)
            {
                isAdd = false;
                currentCount++;
            }
            if (currentFloat <= minFloat)
            {
                isAdd = true;
                currentCount++;
            }
        }
        // With neither flag set, the ping-pong stops after ChangeCount bound hits.
        if (IsMinFinish == false && IsMaxFinish == false)
        {
            if (currentCount >= ChangeCount)
            {
                IsFinish = true;
            }
        }
        else
        {
            // With IsMinFinish or IsMaxFinish set, IsFinish is cleared again while the value is
            // away from that bound, and set once the value reaches it.
            if (IsFinish || isFinishPending)
            {
                if (IsMinFinish)
                {
                    if (currentFloat > minFloat)
                    {
                        IsFinish = false;
                    }
                    else
                    {
                        IsFinish = true;
                    }
                }
                else if (IsMaxFinish)
                {
                    if (currentFloat < maxFloat)
                    {
                        IsFinish = false;
                    }
                    else
                    {
                        IsFinish = true;
                    }
                }
                isFinishPending = !IsFinish;
            }
        }
        return currentFloat;
    }
    /// <summary>
    /// 均匀总是改变浮动值
    /// </summary>
    /// <param name="currentFloat"></param>
    /// <returns></returns>
    public float AlwaysChangeFloat(float currentFloat)
    {
        if (IsFinish == false)
        {
            if (isFirstCalc)
            {
                if (IsUseCount)
                {
                    deltaFloatValue = (maxFloat - minFloat) / deltaFloatCount;
                }
                isFirstCalc = false;
            }
            if (currentFloat <= maxFloat && isAdd == true)
            {
                currentFloat = currentFloat + deltaFloatValue;
            }
            if (currentFloat >= minFloat && isAdd == false)
            {
                currentFloat = currentFloat - deltaFloatValue;
            }
            if (currentFloat >= maxFloat)
            {
                isAdd = false;
                currentCount++;
            }
            if (currentFloat <= minFloat)
            {
                isAdd = true;
                currentCount++;
            }
        }
        // Never finishes on its own count; only IsFinish set from outside combined with the
        // end-side flags stops it, once the value reaches that bound.
        if (IsFinish || isFinishPending)
        {
            if (IsMinFinish)
            {
                if (currentFloat > minFloat)
                {
                    IsFinish = false;
                }
                else
                {
                    IsFinish = true;
                }
            }
            else if (IsMaxFinish)
            {
                if (currentFloat < maxFloat)
                {
                    IsFinish = false;
                }
                else
                {
                    IsFinish = true;
                }
            }
            isFinishPending = !IsFinish;
        }

        return currentFloat;
    }
}
