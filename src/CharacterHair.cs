/*
 * Each frame, until IsFinishRun is set, swings the sprite like a pendulum bob whose tail hangs
 * RopeLength below SuspensionPoint. It tilts the sprite to follow the rope, then moves RopeTail
 * one step along that circle. Position takes the tail from before the step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterHair:SpriteBase
{
    public bool IsFinishRun { get; set;}
    public Vector2 RopeTail { get; set; }
    public Vector2 SuspensionPoint { get; set; }
    public float RopeLength{get;set;}
    public float SpeedX { get; set; }
    public bool IsRotation { get; set; }
    public bool IsRandomShake { get; set; }
    bool isaddspeed = false;
    public bool IsDown { get; set; }
    private bool enabled=true;
    void Start()
    {
    }
    void Update()
    {
        if (!IsFinishRun)
        {
            float angleXy = Mathf.Atan((SuspensionPoint.y - RopeTail.y) / (RopeTail.x - SuspensionPoint.x));
            float angle = Mathf.Rad2Deg * angleXy;
            // Turns the rope's angle from horizontal into its tilt from vertical: −60 becomes −30,
            // and 60 becomes 30.
            if (angle < 0)
                angle = -(90 + angle);
            else
                angle = 90 - angle;
            if (IsRotation)
            {
                RectTrans.eulerAngles = new Vector3(0, 0, angle);
            }

            Position = RopeTail;
            // Sin·cos peaks at 45° and is zero when the rope hangs straight down. The factor
            // 9.8·100 sets the pull's strength.
            float acceleration = Mathf.Sin(angleXy) * Mathf.Cos(angleXy) * 9.8f * 100f;
            SpeedX += acceleration * Time.deltaTime;

            // A positive SpeedX moves the tail toward smaller x.
            float xCurrent = RopeTail.x - (SpeedX) * Time.deltaTime;
            // A step past the rope's reach, where the square root below would be NaN, is not taken:
            // the tail stays and the swing turns back.
            if (Mathf.Abs(xCurrent - SuspensionPoint.x) > RopeLength)
            {
                xCurrent = RopeTail.x;
                SpeedX = -SpeedX;
            }
            float yCurrent = SuspensionPoint.y - Mathf.Sqrt((Mathf.Pow(RopeLength, 2) - Mathf.Pow(xCurrent - SuspensionPoint.x, 2)));
            RopeTail = new Vector2(xCurrent, yCurrent);
            if (IsDown)
            {
                // These changes are per frame, not scaled by deltaTime.
                RopeLength += 0.35f;
                SuspensionPoint -= new Vector2(0, 0.6f);
            }
            if (IsRandomShake)
            {
                // Inside this zone the flag flips every frame, so the kick repeats on alternate
                // frames.
                if (Mathf.Abs(Position.x - SuspensionPoint.x) < 2f && isaddspeed == false)
                {
                    isaddspeed = true;
                    if (SpeedX > 0)
                        SpeedX += 25;
                    else
                        SpeedX -= 25;
                }
                else
                    isaddspeed = false;
            }
        }
    }
}
