/*
 * Checks the movement, easing, timing, curve and data helpers directly, with no scene or player
 * host. Each test builds one helper, calls it step by step with fixed inputs and compares every
 * returned value. The move, change and rotation helpers take the current value and return the
 * next, so each result is fed back in as the next call's input. Several tests also check the calls
 * after the end, where a finished helper keeps returning its last value, and the calls after
 * Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The pure rules that the walls, characters and effects move by.
public class RuleTests
{
    /// <summary>
    /// Three decimal places absorb the float rounding of stepped fractions such as 4.8 out of 6.
    /// </summary>
    static void Near(float expected, float actual) { Assert.Equal(expected, actual, 3); }

    [Fact]
    public void AcceleratedMoveReachesEachWaypointAfterItsStepsThenFinishes()
    {
        // Two segments: 0 to 14 in three accelerating steps, then 14 to 20 in two decelerating
        // ones.
        var move = new UniformlyAcceleratedLinearMove
        {
            Vector3s = new List<Vector3> { new Vector3(0, 0), new Vector3(0, 14), new Vector3(0, 20) },
            UpdateCount = new List<int> { 3, 2 },
            IsAccelerated = new List<bool> { true, false },
        };
        // Accelerating: 1/14, 4/14, 9/14 of the way; then the snap to the waypoint.
        // Decelerating: 4/5 then 1/5 of the next segment; then the snap.
        float[] path = { 1, 5, 14, 14, 18.8f, 20, 20 };
        // The second pass proves that Reset sends the helper back to the first segment; p restarts
        // at the origin because the helper moves whatever point it is handed.
        for (int round = 0; round < 2; round++)
        {
            Vector3 p = new Vector3(0, 0);
            foreach (float y in path)
            {
                Assert.False(move.IsMoveFinish);
                p = move.AcceleratedMove(p);
                Near(y, p.y);
            }
            // Landing on the last waypoint does not finish the move; one more call does, and later
            // calls hold the point at 20.
            Assert.False(move.IsMoveFinish);
            p = move.AcceleratedMove(p);
            Assert.True(move.IsMoveFinish);
            Near(20, move.AcceleratedMove(p).y);
            // Reset rewinds the step counters, so the same path runs again.
            move.Reset();
        }
    }

    [Fact]
    public void LinearMoveTakesEqualStepsEachAfterItsDelayThenFinishes()
    {
        // The first segment is 5 steps of 2 along x, each waiting 0.1 s; the second is 2 steps of
        // 2 along y with no wait.
        var move = new UniformlyLinearMove
        {
            Vector3s = new List<Vector3> { new Vector3(0, 0), new Vector3(10, 0), new Vector3(10, 4) },
            UpdateCount = new List<int> { 5, 2 },
            DelayTime = new List<float> { 0.1f, 0 },
        };
        Vector3 p = new Vector3(0, 0);
        // First segment: a step of 2 only every other 0.05 s call (delay 0.1, leftover dropped).
        for (int i = 1; i <= 10; i++)
        {
            p = move.LinearMove(p, 0.05f);
            // Integer division gives 0, 2, 2, 4, 4 and so on, so x reaches 10 on the tenth call.
            Near(2 * (i / 2), p.x);
        }
        Assert.Equal(2, move.CurrentIndex);
        // Second segment: no delay, a step of 2 upward each call.
        p = move.LinearMove(p, 0.05f);
        Near(2, p.y);
        p = move.LinearMove(p, 0.05f);
        Assert.Equal(new Vector3(10, 4), p);
        // As with the accelerated move, the last point is reached one call before IsMoveFinish is
        // set.
        Assert.False(move.IsMoveFinish);
        p = move.LinearMove(p, 0.05f);
        Assert.True(move.IsMoveFinish);
        Assert.Equal(new Vector3(10, 4), move.LinearMove(p, 0.05f));
    }

    [Fact]
    public void ChangeFloatPingPongsBetweenItsBoundsAndStopsAfterChangeCountHits()
    {
        // deltaFloatCount 4 cuts 0..1 into steps of 0.25; ChangeCount 2 ends the run after two
        // bound hits, the top then the bottom, which takes eight calls.
        var change = new UniformlyChangeFloat { minFloat = 0, maxFloat = 1, IsUseCount = true, deltaFloatCount = 4, ChangeCount = 2 };
        float v = 0;
        foreach (float expected in new[] { 0.25f, 0.5f, 0.75f, 1, 0.75f, 0.5f, 0.25f, 0 })
        {
            Assert.False(change.IsFinish);
            v = change.ChangeFloat(v);
            Assert.Equal(expected, v);
        }
        Assert.True(change.IsFinish);
        Assert.Equal(0, change.ChangeFloat(v));
        change.Reset();
        // Reset clears the finish and the count, so stepping from 0 rises again.
        Assert.Equal(0.25f, change.ChangeFloat(0));

        // With IsMinFinish the value cycles until IsFinish is set, then finishes at the minimum
        // (ChangeFloat and AlwaysChangeFloat alike).
        foreach (bool always in new[] { false, true })
        {
            // No ChangeCount is set here, so ten calls pass both bounds without finishing and
            // leave the value at 0.5.
            var pulse = new UniformlyChangeFloat { minFloat = 0, maxFloat = 1, IsUseCount = true, deltaFloatCount = 4, IsMinFinish = true };
            v = 0;
            for (int i = 0; i < 10; i++) v = always ? pulse.AlwaysChangeFloat(v) : pulse.ChangeFloat(v);
            Assert.False(pulse.IsFinish);
            // Setting IsFinish from outside makes the value end on the minimum; from 0.5, either
            // direction reaches 0 within ten calls.
            pulse.IsFinish = true;
            for (int i = 0; i < 10 && !(pulse.IsFinish && v == 0); i++) v = always ? pulse.AlwaysChangeFloat(v) : pulse.ChangeFloat(v);
            Assert.True(pulse.IsFinish);
            Assert.Equal(0, v);
        }
    }

    [Fact]
    public void RotationReachesItsTargetFromAStartOffTheFirstAngle()
    {
        // A start of 0.5 instead of the first angle 0 must still end on 90 within the 40 calls
        // allowed for 30 planned steps.
        var turn = new UniformlyAcceleratedRotation { Rotations = new List<float> { 0, 90 }, SameDirectionUpdateCount = new List<int> { 30 } };
        float r = 0.5f;
        for (int i = 0; i < 40 && !turn.IsMoveFinish; i++) r = turn.AcceleratedRotation(r);
        Assert.True(turn.IsMoveFinish);
        Near(90, r);
    }

    [Fact]
    public void SpiralSlowMoveEasesInAfterAResetAndOutAtTheRightLimitWithoutTurningBack()
    {
        var spiral = new SpiralCurve { ToLeft = false, StartSlowCount = 2, EndSlowCount = 4, EndPosBottomY = -1000 };
        spiral.Reset(true, 100, 1000, 10, 4, 0);
        Vector2 p = new Vector2(100, 0);
        p = spiral.SlowCircleMove(p);
        Near(102, p.x);     // half of SpeedX 4 on the first of two start steps
        float last = p.x;
        // The loop runs until the first change of horizontal direction, and x must never fall
        // before it: the easing out at the right limit does not overshoot and come back.
        for (int i = 0; i < 20 && spiral.ChangeHorizontalDirectionCount == 0; i++)
        {
            p = spiral.SlowCircleMove(p);
            Assert.True(p.x >= last, p.x + " after " + last);
            last = p.x;
        }
        Assert.Equal(1, spiral.ChangeHorizontalDirectionCount);
    }

    [Fact]
    public void TimeHelperRunFiresEachIntervalAndStayHoldsUntilItEnds()
    {
        // At 0.15 the 0.1 calls fire on the second one, at a total of 0.2.
        var run = new TimeHelper(0.15f);
        Assert.False(run.Run(0.1f));
        Assert.True(run.Run(0.1f));
        // The total restarts from 0 when it fires, so the third call is not yet due.
        Assert.False(run.Run(0.1f));
        Assert.True(run.Run(0.1f));
        run.Disable();
        Assert.False(run.Run(1));

        var stay = new TimeHelper(0.15f);
        // Stay is true on its first call and false afterwards, until Enable re-arms it.
        Assert.True(stay.Stay(0.1f));
        Assert.False(stay.Stay(0.1f));
        Assert.False(stay.Stay(0.1f));
        stay.Enable();
        Assert.True(stay.Stay(0.15f));
    }

    [Fact]
    public void BezierWeightsAreTheBernsteinPolynomials()
    {
        var bezier = new BezierCurves();
        // Cubic at t = 0.5: 1/8, 3/8, 3/8, 1/8.
        Near(0.125f, bezier.Bernstein(0, 3, 0.5f));
        // The weight is C(n,i)·t^i·(1−t)^(n−i): 3·0.5·0.25 = 0.375.
        Near(0.375f, bezier.Bernstein(1, 3, 0.5f));
        Near(0.375f, bezier.Bernstein(2, 3, 0.5f));
        Near(0.125f, bezier.Bernstein(3, 3, 0.5f));
        // Quadratic at t = 0.25: 9/16, 6/16, 1/16; the ends hold their points.
        Near(0.5625f, bezier.Bernstein(0, 2, 0.25f));
        Near(0.375f, bezier.Bernstein(1, 2, 0.25f));
        Near(0.0625f, bezier.Bernstein(2, 2, 0.25f));
        // At t = 0 the end weight is C(4,0)·0^0·1^4, with 0^0 counted as 1.
        Near(1, bezier.Bernstein(0, 4, 0));
        Near(1, bezier.Bernstein(4, 4, 1));
    }

    [Fact]
    public void DifficultyItemReadsItsCommaListsAndThrowsOnAnEmptyPiece()
    {
        // The XML has spaces after commas and an empty piece in "1,,2".
        const string xml = "<DifficultyDataList><DifficultyData Index=\"0\" DodgeScore=\"3\">"
            + "<DifficultyDataItem Index=\"2\" Name=\"Beijing\" LevelCount=\"3\" HaveNPC=\"true\">"
            + "<MaxStepsHeight>3, 5,8</MaxStepsHeight><MinStepsHeight>1,,2</MinStepsHeight>"
            + "<MaxTimeForDelayWallShake>0.5, 1.25</MaxTimeForDelayWallShake><HeartValue>7</HeartValue>"
            + "</DifficultyDataItem></DifficultyData></DifficultyDataList>";
        DifficultyDataList list = new XmlHelper<DifficultyDataList>().DeserializeObjectToString(xml);
        Assert.Equal(3, list.DifficultyData[0].DodgeScore);
        DifficultyDataItem item = Assert.Single(list.DifficultyData[0].DifficultyDataItem);
        Assert.Equal(2, item.Index);
        Assert.True(item.HaveNPC);
        Assert.Equal(7, item.HeartValue);
        // Spaces around the commas are accepted.
        Assert.Equal(new[] { 3, 5, 8 }, item.MaxStepsHeight);
        // Two reads give the same array, so the list is parsed once and kept.
        Assert.Same(item.MaxStepsHeight, item.MaxStepsHeight);
        Assert.Equal(new[] { 0.5f, 1.25f }, item.MaxTimeForDelayWallShake);
        // The second read throws again, so a failed parse is not stored as a value.
        Assert.Throws<FormatException>(() => item.MinStepsHeight);
        Assert.Throws<FormatException>(() => item.MinStepsHeight);
        // An absent list throws too, on first read.
        Assert.Throws<NullReferenceException>(() => item.Door60Pby);
    }
}
