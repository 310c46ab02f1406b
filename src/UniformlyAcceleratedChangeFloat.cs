/*
 * Moves a float through the values in Floats one segment at a time, one call per update. Each
 * segment's difference is split into UpdateCount steps whose sizes follow the squares 1², 2², …,
 * or the reverse when IsAccelerated is false, so the steps add up to that difference. Empty
 * per-segment lists are filled with defaults on the first call, and a snapshot of CurrentUpdate
 * lets Reset replay the sequence. AcceleratedMove stops at the last value, while
 * AlwaysAcceleratedMove restarts from the first segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 匀加速改变一个浮动的值
/// </summary>
public class UniformlyAcceleratedChangeFloat
{
    /// <summary>
    /// 储存浮动的值
    /// </summary>
    public List<float> Floats = new List<float>();
    /// <summary>
    /// 储存浮动的次数
    /// </summary>
    public List<int> UpdateCount = new List<int>();
    /// <summary>
    /// 储存当前计算更新次数
    /// </summary>
    public List<int> CurrentUpdate = new List<int>();
    /// <summary>
    /// 储存是否加速度
    /// </summary>
    public List<bool> IsAccelerated = new List<bool>();
    /// <summary>
    /// 1² + 2² + … + n² for the current segment's n, the divisor that makes the steps sum to delta.
    /// </summary>
    private long sumOfSquares;
    private float delta;
    /// <summary>
    /// 当前计算到哪个数组
    /// </summary>
    public int CurrentIndex = 1;
    /// <summary>
    /// Set when a segment starts, so sumOfSquares and delta are computed once for it.
    /// </summary>
    private bool isFirstCalcTimes = true;
    /// <summary>
    /// 缓存当前更新次数
    /// </summary>
    private List<int> currentUpdate = new List<int>();
    /// <summary>
    /// 是否是第一次更新
    /// </summary>
    private bool isFirstUpdate = true;
    /// <summary>
    /// 是否移动结束
    /// </summary>
    public bool IsMoveFinish;
    /// <summary>
    /// 重置方法
    /// </summary>
    public void Reset()
    {
        // Restores CurrentUpdate from the snapshot taken on the first update; before that update
        // the snapshot is empty and nothing is restored. isFirstUpdate stays false, so the
        // defaults and the snapshot are not redone.
        for (int i = 0; i < currentUpdate.Count; i++)
        {
            CurrentUpdate[i] = currentUpdate[i];
        }
        IsMoveFinish = false;
        isFirstCalcTimes = true;
        CurrentIndex = 1;
    }
    /// <summary>
    /// 匀加速变化浮动值
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public float AcceleratedMove(float _value)
    {
        if (IsMoveFinish == false)
        {
            if (CurrentIndex < Floats.Count)
            {
                // Each empty list gets one default entry per value in Floats. A list that already
                // holds items is kept as is and must have at least Floats.Count - 1 entries, or
                // indexing the current segment fails.
                if (isFirstUpdate)
                {
                    if (IsAccelerated.Count == 0)
                    {
                        while (IsAccelerated.Count < Floats.Count)
                        {
                            IsAccelerated.Add(true);
                        }
                    }
                    if (CurrentUpdate.Count == 0)
                    {
                        while (CurrentUpdate.Count < Floats.Count)
                        {
                            CurrentUpdate.Add(1);
                        }
                    }
                    if (UpdateCount.Count == 0)
                    {
                        while (UpdateCount.Count < Floats.Count)
                        {
                            UpdateCount.Add(1);
                        }
                    }
                    CurrentUpdate.ForEach(item => currentUpdate.Add(item));
                    isFirstUpdate = false;
                }
                if (isFirstCalcTimes)
                {
                    // With n = 3 this is 3 × 4 × 7 / 6 = 14.
                    sumOfSquares = (long)UpdateCount[CurrentIndex - 1] * (UpdateCount[CurrentIndex - 1] + 1) * (2 * UpdateCount[CurrentIndex - 1] + 1) / 6;
                    delta = Floats[CurrentIndex] - Floats[CurrentIndex - 1];
                    isFirstCalcTimes = false;
                }
                if (CurrentUpdate[CurrentIndex - 1] <= UpdateCount[CurrentIndex - 1])
                {
                    if (IsAccelerated[CurrentIndex - 1])
                    {
                        // Accelerating step k moves k²/sum of the gap: for a gap of 14 over 3
                        // steps the value rises by 1, 4 and 9.
                        float _deltaValue = CurrentUpdate[CurrentIndex - 1] * CurrentUpdate[CurrentIndex - 1] / ((float)sumOfSquares) * delta;
                        _value += _deltaValue;
                        CurrentUpdate[CurrentIndex - 1]++;
                    }
                    else
                    {
                        // Decelerating uses (n - k + 1)², giving the same three steps in the order
                        // 9, 4, 1.
                        float _deltaValue = (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) * (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) / ((float)sumOfSquares) * delta;
                        _value += _deltaValue;
                        CurrentUpdate[CurrentIndex - 1]++;
                    }
                }
                else
                {
                    // After n steps, one more call snaps to the target, discarding float rounding,
                    // and moves to the next segment; a segment with UpdateCount 0 is snapped on
                    // its first call.
                    _value = Floats[CurrentIndex];
                    isFirstCalcTimes = true;
                    CurrentIndex++;
                }
            }
            else
            {
                // Reaching the end only sets the flag; this call and every later one return the
                // value unchanged until Reset.
                IsMoveFinish = true;
            }
        }
        return _value;
    }
    /// <summary>
    ///  匀加速总是变化浮动值
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public float AlwaysAcceleratedMove(float _value)
    {
        if (CurrentIndex < Floats.Count)
        {
            if (isFirstUpdate)
            {
                if (IsAccelerated.Count == 0)
                {
                    while (IsAccelerated.Count < Floats.Count)
                    {
                        IsAccelerated.Add(true);
                    }
                }
                if (CurrentUpdate.Count == 0)
                {
                    while (CurrentUpdate.Count < Floats.Count)
                    {
                        CurrentUpdate.Add(1);
                    }
                }
                if (UpdateCount.Count == 0)
                {
                    while (UpdateCount.Count < Floats.Count)
                    {
                        UpdateCount.Add(1);
                    }
                }
                CurrentUpdate.ForEach(item => currentUpdate.Add(item));
                isFirstUpdate = false;
            }
            if (isFirstCalcTimes)
            {
                sumOfSquares = (long)UpdateCount[CurrentIndex - 1] * (UpdateCount[CurrentIndex - 1] + 1) * (2 * UpdateCount[CurrentIndex - 1] + 1) / 6;
                delta = Floats[CurrentIndex] - Floats[CurrentIndex - 1];
                isFirstCalcTimes = false;
            }
            if (CurrentUpdate[CurrentIndex - 1] <= UpdateCount[CurrentIndex - 1])
            {
                if (IsAccelerated[CurrentIndex - 1])
                {
                    float _deltaValue = CurrentUpdate[CurrentIndex - 1] * CurrentUpdate[CurrentIndex - 1] / ((float)sumOfSquares) * delta;
                    _value += _deltaValue;
                    CurrentUpdate[CurrentIndex - 1]++;
                }
                else
                {
                    float _deltaValue = (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) * (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) / ((float)sumOfSquares) * delta;
                    _value += _deltaValue;
                    CurrentUpdate[CurrentIndex - 1]++;
                }
            }
            else
            {
                _value = Floats[CurrentIndex];
                isFirstCalcTimes = true;
                CurrentIndex++;
            }
        }
        else
        {
            // Reset restarts at segment 1 without moving the value back to Floats[0], so the next
            // segment adds Floats[1] - Floats[0] to wherever the value now is.
            Reset();
        }
        return _value;
    }
}
