using UnityEngine;
using System.Collections.Generic;


public class BezierCurves
{
	public float t;
	public List<Vector2> Vector2s = new List<Vector2>();

	public float AddSpeed=0.1f;

    public float AAA(int n, int m, float t)
    {
	    return BBB(n,m)*Mathf.Pow(t, n)*Mathf.Pow(1-t, m-n);
    }

    private int BBB(int n, int m)
    {
        long t = 1;//分子
        long b = 1;//分母
        for (int i = 0; i < n; i++)
        {
            t *= m - i;
            b *= i + 1;
        }
        return (int)(t / b);
    }
}
