/*
 * An accumulating timer that is fed frame times. Run fires once each time the total reaches
 * ControlTime and then resets, dropping any overshoot. For example, with ControlTime 1, three
 * calls of Run(0.4) return false, false, true. Stay returns true while the total remains within
 * ControlTime.
 */
using UnityEngine;


public class TimeHelper
{
    public TimeHelper()
    {
        Enabled = true;
    }
    public TimeHelper(float contrlTime)
    {
        ControlTime = contrlTime;
        Enabled = true;
    }
    public float ControlTime { get; set; }
    bool Enabled;
    float elapsedTotal;
    public bool Run(float elapsedTime)//返回true，就表示时间到了
    {
        if (Enabled)
        {
            elapsedTotal += elapsedTime;
            if (elapsedTotal >= ControlTime)
            {
                elapsedTotal = 0;
                return true;
            }
        }
        return false;
    }

    public bool Stay(float elapsedTime)//返回true，就表示时间没有到
    {
        if (Enabled)
        {
            elapsedTotal += elapsedTime;
            // Stay never resets the total, so once the total passes ControlTime it keeps returning
            // false until Enable or Disable is called.
            if (elapsedTotal <= ControlTime)
            {
                return true;
            }
        }
        return false;
    }

    public void Disable()
    {
        elapsedTotal = 0;
        Enabled = false;
    }
    public void Enable()
    {
        elapsedTotal = 0;
        Enabled = true;
    }

}
