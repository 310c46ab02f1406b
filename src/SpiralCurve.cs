/*
 * Produces the next 2D position of a point, one call per update. The point zigzags between the
 * horizontal bounds MiddleX - Radius and MiddleX + Radius while bouncing vertically between
 * EndPosBottomY and EndPosTopY. AlwaysCircleMove moves at a constant SpeedX and can wait at each
 * horizontal bound for DelayChangeHorizontalDirection. SlowCircleMove instead ramps horizontal
 * speed up at the start of each leg and down near its end. Both read and flip the shared ToLeft
 * and ToTop flags and bump the direction-change counters, so they expect to be fed the position
 * they last returned; Reset swaps in new geometry and speeds.
 */
using UnityEngine;
/// <summary>
/// 螺旋曲线.螺旋曲线是一个随着时间响应不断增加到极限值的曲线
/// </summary>
public class SpiralCurve
{
    /// <summary>
    /// 是否向上移动
    /// </summary>
    public bool ToTop;
    /// <summary>
    /// 是否向左移动
    /// </summary>
    public bool ToLeft = true;
    /// <summary>
    /// 终点是否朝左.是为True,否为False
    /// </summary>
    public bool EndLeft = true;
    /// <summary>
    /// 是否结束移动
    /// </summary>
    public bool EndFly;
    /// <summary>
    /// 终点位置的y极限值.上方的极限值为正值,下方的极限值为负值
    /// </summary>
    public float EndPosTopY;
    /// <summary>
    /// 终点位置的y坐标为这个参数的值
    /// </summary>
    public float EndPosBottomY = 800;
    /// <summary>
    /// 终点位置的x极限值.左侧的极限值为负值,右侧的极限值为正值
    /// </summary>
    public float EndPosLeftX;
    /// <summary>
    /// 终点位置的x坐标为这个参数的值
    /// </summary>
    public float EndPosRightX = 480;
    /// <summary>
    /// 图形上下改变次数
    /// </summary>
    public int ChangeVerticalDirectionCount;
    /// <summary>
    /// 图形左右改变次数
    /// </summary>
    public int ChangeHorizontalDirectionCount;
    /// <summary>
    /// 图形横向移动速度
    /// </summary>
    public float SpeedX = 10;
    /// <summary>
    /// 图形纵向移动的速度
    /// </summary>
    public float SpeedY = 10;
    /// <summary>
    /// 图形中间线的位置
    /// </summary>
    public float MiddleX = 5;
    /// <summary>
    /// 图形达到上下极点时经过上一点的线平距
    /// </summary>
    public float Radius = 5;
    /// <summary>
    /// 延迟换向的时间
    /// </summary>
    public float DelayChangeHorizontalDirection;
    /// <summary>
    /// Time gathered at a horizontal bound in AlwaysCircleMove; cleared to 0 each time the
    /// direction flips.
    /// </summary>
    private float delayTime;
    /// <summary>
    /// 开始慢性区横向速度差异
    /// </summary>
    private float deltaStartSlowSpeedX;
    /// <summary>
    /// 末端慢性区横向速度差异
    /// </summary>
    private float deltaEndSlowSpeedX;
    /// <summary>
    /// 相当于开始慢性区数量
    /// </summary>
    public int StartSlowCount = 50;
    /// <summary>
    /// 相当于末端慢性区数量
    /// </summary>
    public int EndSlowCount = 50;
    /// <summary>
    /// 当前开始慢性区数量
    /// </summary>
    private int currentStartSlowCount;
    /// <summary>
    /// 当前末端慢性区数量
    /// </summary>
    private int currentEndSlowCount;
    /// <summary>
    /// 是否是第一次计算
    /// </summary>
    private bool isFirstCalc = true;
    /// <summary>
    /// 总是螺旋曲线移动
    /// </summary>
    /// <param name="nowPos"></param>
    /// <param name="elapsedTime"></param>
    /// <returns></returns>
    public Vector2 AlwaysCircleMove(Vector2 nowPos, float elapsedTime)
    {
        // The horizontal bound is checked before the vertical one, so a point waiting at the bound
        // is never clamped at the top or bottom until the wait ends.
        if (ToLeft)
        {
            // The test uses the position after a full step: with MiddleX 5 and Radius 5 the left
            // bound is 0, so from x = 2 with SpeedX 10 the step to -8 would cross it and the wait
            // begins.
            if (nowPos.x - SpeedX < MiddleX - Radius)
            {
                delayTime += elapsedTime;
                // Once the gathered time passes the delay, the flip happens here but this call
                // still falls through to the leftward vertical logic below, so rightward motion
                // starts on the next call.
                if (delayTime > DelayChangeHorizontalDirection)
                {
                    ChangeHorizontalDirectionCount++;
                    ToLeft = false;
                    delayTime = 0;
                }
                else
                {
                    // While waiting, x stays put and only y moves, with no check against
                    // EndPosTopY or EndPosBottomY.
                    if (ToTop)
                    {
                        return new Vector2(nowPos.x, nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x, nowPos.y - SpeedY);
                    }
                }
            }
            if (ToTop)
            {
                // Going past the top limit clamps y to EndPosTopY, reverses vertical direction
                // and, in this branch, steps x by SpeedX to the right.
                if (nowPos.y + SpeedY > EndPosTopY)
                {
                    ChangeVerticalDirectionCount++;
                    ToTop = false;
                    return new Vector2(nowPos.x + SpeedX, EndPosTopY);
                }
                else
                {
                    return new Vector2(nowPos.x - SpeedX, nowPos.y + SpeedY);
                }
            }
            else
            {
                // The bottom case mirrors the top: y is clamped to EndPosBottomY and the point
                // keeps stepping left.
                if (nowPos.y - SpeedY < EndPosBottomY)
                {
                    ChangeVerticalDirectionCount++;
                    ToTop = true;
                    return new Vector2(nowPos.x - SpeedX, EndPosBottomY);
                }
                else
                {
                    return new Vector2(nowPos.x - SpeedX, nowPos.y - SpeedY);
                }
            }
        }
        else
        {
            // Rightward mirror of the branch above, using the right bound MiddleX + Radius and the
            // same delayTime accumulator.
            if (nowPos.x + SpeedX > MiddleX + Radius)
            {
                delayTime += elapsedTime;
                if (delayTime > DelayChangeHorizontalDirection)
                {
                    ChangeHorizontalDirectionCount++;
                    ToLeft = true;
                    delayTime = 0;
                }
                else
                {
                    if (ToTop)
                    {
                        return new Vector2(nowPos.x, nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x, nowPos.y - SpeedY);
                    }
                }
            }
            if (ToTop)
            {
                if (nowPos.y + SpeedY > EndPosTopY)
                {
                    ChangeVerticalDirectionCount++;
                    ToTop = false;
                    return new Vector2(nowPos.x - SpeedX, EndPosTopY);
                }
                else
                {
                    return new Vector2(nowPos.x + SpeedX, nowPos.y + SpeedY);
                }
            }
            else
            {
                if (nowPos.y - SpeedY < EndPosBottomY)
                {
                    ToTop = true;
                    ChangeVerticalDirectionCount++;
                    return new Vector2(nowPos.x + SpeedX, EndPosBottomY);
                }
                else
                {
                    return new Vector2(nowPos.x + SpeedX, nowPos.y - SpeedY);
                }
            }
        }
    }
    /// <summary>
    /// 螺旋曲线移动方式
    /// </summary>
    /// <param name="nowPos">当前位置</param>
    /// <returns></returns>
    public Vector2 SlowCircleMove(Vector2 nowPos)
    {
        // Each horizontal leg has three phases. First a start ramp of StartSlowCount calls, then
        // constant SpeedX steps with vertical bouncing, then an end ramp of EndSlowCount calls
        // once a full step would cross the bound. One more call after that flips direction.
        if (ToLeft)
        {
            // isFirstCalc is set again at every flip and by Reset, so the per-leg counters and
            // increments are rebuilt at the start of each leg from the current SpeedX.
            if (isFirstCalc)
            {
                currentStartSlowCount = 0;
                currentEndSlowCount = 0;
                // With SpeedX 10 and the default 50 for both counts, each increment is 0.2. A
                // count of 0 or less skips its ramp entirely, because the counter test below is
                // false from the start and that increment is never used.
                deltaStartSlowSpeedX = SpeedX / StartSlowCount;
                deltaEndSlowSpeedX = SpeedX / EndSlowCount;
                isFirstCalc = false;
            }
            // The bound test uses the full SpeedX, not the ramped step, so the end ramp can begin
            // while the point is still up to SpeedX away from the bound.
            if (nowPos.x - SpeedX < MiddleX - Radius)
            {
                // End-ramp steps shrink linearly: with increment 0.2 and 50 calls, the first moves
                // 0.2 × 49 = 9.8 and the fiftieth moves 0. Vertical motion goes on at SpeedY with
                // no top or bottom clamp during the ramp.
                if (currentEndSlowCount < EndSlowCount)
                {
                    currentEndSlowCount++;
                    if (ToTop)
                    {
                        return new Vector2(nowPos.x - deltaEndSlowSpeedX * (EndSlowCount - currentEndSlowCount), nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x - deltaEndSlowSpeedX * (EndSlowCount - currentEndSlowCount), nowPos.y - SpeedY);
                    }
                }
                else
                {
                    // After the end ramp, this call returns the position unchanged; it only flips
                    // direction and marks the next call to rebuild the ramps.
                    ChangeHorizontalDirectionCount++;
                    ToLeft = false;
                    isFirstCalc = true;
                    return nowPos;
                }
            }
            else
            {
                // The start ramp runs before any vertical clamp; the i-th call moves i ×
                // increment, so the third of 50 calls at SpeedX 10 moves 0.6 and the fiftieth
                // reaches the full 10.
                if (currentStartSlowCount < StartSlowCount)
                {
                    currentStartSlowCount++;
                    if (ToTop)
                    {
                        return new Vector2(nowPos.x - deltaStartSlowSpeedX * currentStartSlowCount, nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x - deltaStartSlowSpeedX * currentStartSlowCount, nowPos.y - SpeedY);
                    }
                }
                else
                {
                    // After the start ramp, movement matches AlwaysCircleMove: full steps with the
                    // same clamping at EndPosTopY and EndPosBottomY.
                    if (ToTop)
                    {
                        if (nowPos.y + SpeedY > EndPosTopY)
                        {
                            ChangeVerticalDirectionCount++;
                            ToTop = false;
                            return new Vector2(nowPos.x + SpeedX, EndPosTopY);
                        }
                        else
                        {
                            return new Vector2(nowPos.x - SpeedX, nowPos.y + SpeedY);
                        }
                    }
                    else
                    {
                        if (nowPos.y - SpeedY < EndPosBottomY)
                        {
                            ChangeVerticalDirectionCount++;
                            ToTop = true;
                            return new Vector2(nowPos.x - SpeedX, EndPosBottomY);
                        }
                        else
                        {
                            return new Vector2(nowPos.x - SpeedX, nowPos.y - SpeedY);
                        }
                    }
                }
            }
        }
        else
        {
            // Rightward mirror of the leftward leg, checked against MiddleX + Radius; the ramps
            // add to x rather than subtract.
            if (isFirstCalc)
            {
                currentStartSlowCount = 0;
                currentEndSlowCount = 0;
                deltaStartSlowSpeedX = SpeedX / StartSlowCount;
                deltaEndSlowSpeedX = SpeedX / EndSlowCount;
                isFirstCalc = false;
            }
            if (nowPos.x + SpeedX > MiddleX + Radius)
            {
                if (currentEndSlowCount < EndSlowCount)
                {
                    currentEndSlowCount++;
                    if (ToTop)
                    {
                        // Moving right, the end slow-down adds to x.
                        return new Vector2(nowPos.x + deltaEndSlowSpeedX * (EndSlowCount - currentEndSlowCount), nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x + deltaEndSlowSpeedX * (EndSlowCount - currentEndSlowCount), nowPos.y - SpeedY);
                    }
                }
                else
                {
                    // The flip back to leftward also sets isFirstCalc, so the leftward leg
                    // rebuilds its counters and increments.
                    ChangeHorizontalDirectionCount++;
                    ToLeft = true;
                    isFirstCalc = true;
                    return nowPos;
                }
            }
            else
            {
                if (currentStartSlowCount < StartSlowCount)
                {
                    currentStartSlowCount++;
                    if (ToTop)
                    {
                        return new Vector2(nowPos.x + deltaStartSlowSpeedX * currentStartSlowCount, nowPos.y + SpeedY);
                    }
                    else
                    {
                        return new Vector2(nowPos.x + deltaStartSlowSpeedX * currentStartSlowCount, nowPos.y - SpeedY);
                    }
                }
                else
                {
                    if (ToTop)
                    {
                        if (nowPos.y + SpeedY > EndPosTopY)
                        {
                            ChangeVerticalDirectionCount++;
                            ToTop = false;
                            return new Vector2(nowPos.x - SpeedX, EndPosTopY);
                        }
                        else
                        {
                            return new Vector2(nowPos.x + SpeedX, nowPos.y + SpeedY);
                        }
                    }
                    else
                    {
                        if (nowPos.y - SpeedY < EndPosBottomY)
                        {
                            ToTop = true;
                            ChangeVerticalDirectionCount++;
                            return new Vector2(nowPos.x + SpeedX, EndPosBottomY);
                        }
                        else
                        {
                            return new Vector2(nowPos.x + SpeedX, nowPos.y - SpeedY);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 重置曲线参数
    /// </summary>
    /// <param name="_ToTop"></param>
    /// <param name="_MiddleX"></param>
    /// <param name="_EndPosTopY"></param>
    /// <param name="_Radius"></param>
    /// <param name="_SpeedX"></param>
    /// <param name="_SpeedY"></param>
    public void Reset(bool _ToTop, float _MiddleX, float _EndPosTopY, float _Radius, float _SpeedX, float _SpeedY)
    {
        // Only the listed geometry and speeds plus the ramp counters change. ToLeft, delayTime,
        // EndPosBottomY and the direction-change counters keep their values, so motion continues
        // in the current horizontal direction and SlowCircleMove begins a fresh start ramp.
        this.ToTop = _ToTop;
        this.MiddleX = _MiddleX;
        this.EndPosTopY = _EndPosTopY;
        this.Radius = _Radius;
        this.SpeedX = _SpeedX;
        this.SpeedY = _SpeedY;
        currentStartSlowCount = 0;
        currentEndSlowCount = 0;
        // Setting isFirstCalc makes the next SlowCircleMove recompute the increments from the new
        // SpeedX.
        isFirstCalc = true;
    }
}
