/*
 * Moves a Vector3 through the points in Vector3s with equal steps per leg, each leg split into its
 * UpdateCount steps. Each step waits until that leg's DelayTime in elapsed seconds has built up.
 * CurrentIndex and DeltaPosition expose the leg and step in use.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 匀速线性移动
/// </summary>
public class UniformlyLinearMove
{
    /// <summary>
    /// 储存经过的点
    /// </summary>
    public List<Vector3> Vector3s = new List<Vector3>();
    /// <summary>
    /// 储存两两点之间更新的次数
    /// </summary>
    public List<int> UpdateCount = new List<int>();
    /// <summary>
    /// 储存延迟更新的时间
    /// </summary>
    public List<float> DelayTime = new List<float>();
    /// <summary>
    /// 是否是第一次计算
    /// </summary>
    private bool isFirstCalc = true;
    /// <summary>
    /// Seconds gathered since the last step; cleared after each step.
    /// </summary>
    private float delayTime;
    /// <summary>
    /// Steps taken on the current leg.
    /// </summary>
    private int currentCount;
    /// <summary>
    /// 是否移动结束
    /// </summary>
    public bool IsMoveFinish;
    /// <summary>
    /// 移动过程计算的两点之间的距离
    /// </summary>
    private Vector3 distance = Vector3.zero;
    /// <summary>
    /// 两个点之间的位移
    /// </summary>
    public Vector3 DeltaPosition { get; private set; }
    /// <summary>
    /// 当前計算到哪個位置
    /// </summary>
    public int CurrentIndex { get; private set; }
    public UniformlyLinearMove()
    {
        CurrentIndex = 1;
        DeltaPosition = Vector3.zero;
    }
    /// <summary>
    /// 初始化参数
    /// </summary>
    public void Reset()
    {
        IsMoveFinish = false;
        isFirstCalc = true;
        currentCount = 0;
        delayTime = 0;
        CurrentIndex = 1;
        DeltaPosition = Vector3.zero;
    }
    /// <summary>
    /// 匀速线性移动
    /// </summary>
    /// <param name="position"></param>
    /// <param name="elapsedSeconds"></param>
    /// <returns></returns>
    public Vector3 LinearMove(Vector3 position, float elapsedSeconds)
    {
        if (IsMoveFinish == false)
        {
            if (CurrentIndex < Vector3s.Count)
            {
                if (isFirstCalc)
                {
                    distance = Vector3s[CurrentIndex] - Vector3s[CurrentIndex - 1];
                    // For a leg from (0, 0, 0) to (10, 0, 0) with UpdateCount 5, each step is (2,
                    // 0, 0).
                    DeltaPosition = distance / UpdateCount[CurrentIndex - 1];
                    isFirstCalc = false;
                }
                delayTime += elapsedSeconds;
                // With a delay of 0, every call takes a step. Vector3s, UpdateCount and DelayTime
                // each need an entry for every leg index reached.
                if (delayTime >= DelayTime[CurrentIndex - 1])
                {
                    position += DeltaPosition;
                    currentCount++;
                    delayTime = 0;
                }
                // The leg advances in the same call as its last step, and the position is not
                // snapped to the point, so it is the caller's running position plus the steps.
                if (currentCount >= UpdateCount[CurrentIndex - 1])
                {
                    isFirstCalc = true;
                    currentCount = 0;
                    CurrentIndex++;
                }
            }
            else
            {
                // One call past the last leg marks the move finished and rewinds CurrentIndex;
                // IsMoveFinish stays set until Reset.
                IsMoveFinish = true;
                CurrentIndex = 1;
                DeltaPosition = Vector3.zero;
            }
        }
        return position;
    }
}
