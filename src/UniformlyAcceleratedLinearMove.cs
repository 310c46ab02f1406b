/*
 * Moves a Vector3 along the path of points in Vector3s, one call per update. Each leg is divided
 * into UpdateCount steps whose lengths grow as 1², 2², …, or shrink in the reverse order when
 * IsAccelerated is false. The lists are indexed by the leg's starting point, and empty ones get
 * default entries on the first call. CurrentUpdate is snapshotted so Reset can replay the path.
 * AcceleratedMove stops at the last point, while AlwaysAcceleratedMove loops back to the first
 * leg.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 匀加速线性移动
/// </summary>
public class UniformlyAcceleratedLinearMove
{
    /// <summary>
    /// 储存移动过程经过的点
    /// </summary>
    public List<Vector3> Vector3s = new List<Vector3>();
    /// <summary>
    /// 储存移动过程中每两个点更新的次数
    /// </summary>
    public List<int> UpdateCount = new List<int>();
    /// <summary>
    /// 储存当前更新的次数
    /// </summary>
    public List<int> CurrentUpdate = new List<int>();
    /// <summary>
    /// 储存是否进行加速移动
    /// </summary>
    public List<bool> IsAccelerated = new List<bool>();
    /// <summary>
    /// 是否移动结束
    /// </summary>
    public bool IsMoveFinish;
    /// <summary>
    /// Divisor for the current leg, so that the step fractions k²/sum add up to 1.
    /// </summary>
    private long sumOfSquares;
    /// <summary>
    /// 当前计算到哪个数组
    /// </summary>
    public int CurrentIndex = 1;
    private bool isFirstCalcTimes = true;
    /// <summary>
    /// Offset from the current leg's start point to its end point, computed once per leg.
    /// </summary>
    private Vector3 distance = Vector3.zero;
    /// <summary>
    /// Copy of CurrentUpdate taken once on the first call; Reset copies it back.
    /// </summary>
    private List<int> currentUpdate = new List<int>();
    /// <summary>
    /// Stays false after the first call, so defaults and the snapshot are set up only once per
    /// instance.
    /// </summary>
    private bool isFirstUpdate = true;
    /// <summary>
    /// 重置方法
    /// </summary>
    public void Reset()
    {
        // Only counters and flags go back here; the position belongs to the caller, so replaying
        // from the path's start needs the caller to set it back to Vector3s[0].
        for (int i = 0; i < currentUpdate.Count; i++)
        {
            CurrentUpdate[i] = currentUpdate[i];
        }
        IsMoveFinish = false;
        isFirstCalcTimes = true;
        CurrentIndex = 1;
    }
    /// <summary>
    /// 匀加速线性移动
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector3 AcceleratedMove(Vector3 position)
    {
        if (IsMoveFinish == false)
        {
            if (CurrentIndex < Vector3s.Count)
            {
                // Default fill: every leg accelerates, starts at step 1 and takes a single step,
                // unless the lists were filled beforehand.
                if (isFirstUpdate)
                {
                    if (IsAccelerated.Count == 0)
                    {
                        while (IsAccelerated.Count < Vector3s.Count)
                        {
                            IsAccelerated.Add(true);
                        }
                    }
                    if (CurrentUpdate.Count == 0)
                    {
                        while (CurrentUpdate.Count < Vector3s.Count)
                        {
                            CurrentUpdate.Add(1);
                        }
                    }
                    if (UpdateCount.Count == 0)
                    {
                        while (UpdateCount.Count < Vector3s.Count)
                        {
                            UpdateCount.Add(1);
                        }
                    }
                    CurrentUpdate.ForEach(item => currentUpdate.Add(item));
                    isFirstUpdate = false;
                }
                if (isFirstCalcTimes)
                {
                    // Long math, so large UpdateCount values do not overflow.
                    sumOfSquares = (long)UpdateCount[CurrentIndex - 1] * (UpdateCount[CurrentIndex - 1] + 1) * (2 * UpdateCount[CurrentIndex - 1] + 1) / 6;
                    distance = Vector3s[CurrentIndex] - Vector3s[CurrentIndex - 1];
                    isFirstCalcTimes = false;
                }
                // CurrentUpdate counts from 1 to UpdateCount inclusive, so a leg takes UpdateCount
                // moving calls plus one snapping call.
                if (CurrentUpdate[CurrentIndex - 1] <= UpdateCount[CurrentIndex - 1])
                {
                    if (IsAccelerated[CurrentIndex - 1])
                    {
                        // For a leg of (6, 0, 0) over 3 steps the sum is 14, and x moves by 6/14,
                        // 24/14 and 54/14, about 0.43, 1.71 and 3.86, totalling 6.
                        Vector3 _deltaPosition = CurrentUpdate[CurrentIndex - 1] * CurrentUpdate[CurrentIndex - 1] / ((float)sumOfSquares) * distance;
                        position += _deltaPosition;
                        CurrentUpdate[CurrentIndex - 1]++;
                    }
                    else
                    {
                        // The decelerating form reverses that order, so the longest step comes
                        // first.
                        Vector3 _deltaPosition = (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) * (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) / ((float)sumOfSquares) * distance;
                        position += _deltaPosition;
                        CurrentUpdate[CurrentIndex - 1]++;
                    }
                }
                else
                {
                    // Setting the exact point removes drift left by float steps or by a position
                    // the caller changed in between.
                    position = Vector3s[CurrentIndex];
                    isFirstCalcTimes = true;
                    CurrentIndex++;
                }
            }
            else
            {
                // Past the last point the finish flag is set once, and the position passes through
                // unchanged on every later call.
                IsMoveFinish = true;
            }
        }
        return position;
    }
    /// <summary>
    /// 匀加速总是进行
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector3 AlwaysAcceleratedMove(Vector3 position)
    {
        //重复效果
        if (CurrentIndex < Vector3s.Count)
        {
            // Same setup and stepping as AcceleratedMove, but IsMoveFinish is neither checked nor
            // set here.
            if (isFirstUpdate)
            {
                if (IsAccelerated.Count == 0)
                {
                    while (IsAccelerated.Count < Vector3s.Count)
                    {
                        IsAccelerated.Add(true);
                    }
                }
                if (CurrentUpdate.Count == 0)
                {
                    while (CurrentUpdate.Count < Vector3s.Count)
                    {
                        CurrentUpdate.Add(1);
                    }
                }
                if (UpdateCount.Count == 0)
                {
                    while (UpdateCount.Count < Vector3s.Count)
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
                distance = Vector3s[CurrentIndex] - Vector3s[CurrentIndex - 1];
                isFirstCalcTimes = false;
            }
            if (CurrentUpdate[CurrentIndex - 1] <= UpdateCount[CurrentIndex - 1])
            {
                if (IsAccelerated[CurrentIndex - 1])
                {
                    Vector3 _deltaPosition = CurrentUpdate[CurrentIndex - 1] * CurrentUpdate[CurrentIndex - 1] / ((float)sumOfSquares) * distance;
                    position += _deltaPosition;
                    CurrentUpdate[CurrentIndex - 1]++;
                }
                else
                {
                    Vector3 _deltaPosition = (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) * (UpdateCount[CurrentIndex - 1] - CurrentUpdate[CurrentIndex - 1] + 1) / ((float)sumOfSquares) * distance;
                    position += _deltaPosition;
                    CurrentUpdate[CurrentIndex - 1]++;
                }
            }
            else
            {
                position = Vector3s[CurrentIndex];
                isFirstCalcTimes = true;
                CurrentIndex++;
            }
        }
        else
        {
            // Going past the last point calls Reset, so the next call starts the first leg again
            // from the current position, which is the last point unless the caller moved it.
            Reset();
        }
        return position;
    }
}
