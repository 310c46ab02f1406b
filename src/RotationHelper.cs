/*
 * Steps a rotation value toward each successive target in Rotations, one call per update. The step
 * grows geometrically when the next target is not below the previous one, and eases toward
 * DecelerationDelta when it is. Index and updateCount carry progress between calls, so each call
 * should get the rotation the previous call returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 弹性旋转
/// </summary>
public class RotationHelper
{
    /// <summary>
    /// 储存年，月，日 , 小时 , 分 的数据
    /// </summary>
    public List<float> Rotations = new List<float>();
    /// <summary>
    /// 旋转是否完成
    /// </summary>
    public bool IsRotationFinish;
    /// <summary>
    /// 每次加速度上改变的值
    /// </summary>
    public float AccelerationDelta = 1;
    /// <summary>
    /// 每次减速度上改变的值
    /// </summary>
    public float DecelerationDelta = 1;
    /// <summary>
    /// 当前的更新次数
    /// </summary>
    private int updateCount = 1;
    /// <summary>
    /// 当前的一组值
    /// </summary>
    private int Index = 1;
    /// <summary>
    /// 弹性旋转
    /// </summary>
    /// <param name="elapsedTime"></param>
    /// <param name="rotation"></param>
    /// <returns></returns>
    public float ElasticityRotation(TimeSpan elapsedTime, float rotation)
    {
        // Index starts at 1 and compares each target with the one before it; with fewer than two
        // entries the input comes back unchanged.
        if (IsRotationFinish == false && Index < Rotations.Count)
        {
            if (Rotations[Index] >= Rotations[Index - 1])
            {
                // The step is AccelerationDelta raised to the call count, times elapsed minutes:
                // with 1.5, the third call and 2 minutes it is 1.5³ × 2 = 6.75.
                float _deltaAngle = (float)(Math.Pow(AccelerationDelta, updateCount) * elapsedTime.TotalMinutes);
                _deltaAngle += rotation;
                // Overshooting clamps to the target, moves on to the next pair and restarts the
                // count at 1.
                if (_deltaAngle > Rotations[Index])
                {
                    _deltaAngle = Rotations[Index];
                    Index++;
                    updateCount = 1;
                }
                else
                {
                    updateCount++;
                }
                return _deltaAngle;
            }
            else
            {
                float _deltaAngle = (float)(Math.Pow(DecelerationDelta, (1d / updateCount)) * elapsedTime.TotalMinutes);
                _deltaAngle = rotation - _deltaAngle;
                if (_deltaAngle < Rotations[Index])
                {
                    _deltaAngle = Rotations[Index];
                    Index++;
                    updateCount = 1;
                }
                else
                {
                    updateCount++;
                }
                return _deltaAngle;
            }
        }
        return rotation;
    }
    /// <summary>
    /// 匀减速旋转
    /// </summary>
    /// <param name="elapsedTime"></param>
    /// <returns></returns>
    public float DecelerationRotation(TimeSpan elapsedTime)
    {
        return 0;
    }
}
