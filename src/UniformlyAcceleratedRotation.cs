using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 匀加速旋转效果.在Rotation.Z轴旋转效果
/// </summary>
public class UniformlyAcceleratedRotation
{
    /// <summary>
    /// 储存旋转值
    /// </summary>
    public List<float> Rotations = new List<float>();
    /// <summary>
    /// 储存旋转更新的次数
    /// </summary>
    public List<int> SameDirectionUpdateCount = new List<int>();
    /// <summary>
    /// 更新的次数
    /// </summary>
    public int UpdateCount = 1;
    /// <summary>
    /// 是否是全程同向
    /// </summary>
    public bool IsAlwaysSameDirection;
    /// <summary>
    /// 是否是加速度
    /// </summary>
    public bool IsAccelerated = true;
    /// <summary>
    /// 是否在最后终止
    /// </summary>
    public bool IsStopInFinal = true;
    /// <summary>
    /// 是否一次旋转结束
    /// </summary>
    public bool IsMoveFinish;
    /// <summary>
    /// Per-call angle step for the current segment, computed once when the segment starts.
    /// </summary>
    private float rotationsDelta;
    /// <summary>
    /// 当前计算到哪个数组
    /// </summary>
    public int Index = 1;
    /// <summary>
    /// 是否第一次计算
    /// </summary>
    public bool IsFirstCalc = true;
    /// <summary>
    /// 匀加速旋转
    /// </summary>
    /// <param name="rotation"></param>
    /// <returns></returns>
    public float AcceleratedRotation(float rotation)
    {
        // Only runs when IsAlwaysSameDirection is false; in every other case the rotation is
        // returned unchanged.
        if (IsMoveFinish == false)
        {
            if (IsAlwaysSameDirection == false)
            {
                if (Index < Rotations.Count)
                {
                    if (IsFirstCalc)
                    {
                        // Splits the span from the current rotation to the target evenly over that
                        // segment's SameDirectionUpdateCount entry; for 0 to 90 over 30 updates the
                        // step is 3.
                        rotationsDelta = (Rotations[Index] - rotation) / SameDirectionUpdateCount[Index - 1];
                        IsFirstCalc = false;
                    }
                    rotation += rotationsDelta;
                    // Exact float arrival is rare, so the segment ends within 0.001 of the target.
                    // A step that jumps past it never matches.
                    if (Math.Abs(rotation - Rotations[Index]) < 0.001f)
                    {
                        IsFirstCalc = true;
                        Index++;
                    }
                }
                else
                {
                    // When all segments are done the move is flagged finished and the index
                    // rewinds, ready for Reset.
                    IsMoveFinish = true;
                    IsFirstCalc = true;
                    Index = 1;
                }
            }
        }
        return rotation;
    }
    /// <summary>
    /// 重置方法
    /// </summary>
    public void Reset()
    {
        IsMoveFinish = false;
        Index = 1;
        IsFirstCalc = true;
    }
}
