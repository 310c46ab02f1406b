/*
 * Evaluates Bernstein basis polynomials for Bezier curves: Bernstein(n, m, t) multiplies
 * m-choose-n by t^n and (1-t)^(m-n).
 */
using UnityEngine;
using System.Collections.Generic;


public class BezierCurves
{
	public float t;
	public List<Vector2> Vector2s = new List<Vector2>();

	public float AddSpeed=0.1f;

    public float Bernstein(int n, int m, float t)
    {
	    return BinomialCoefficient(n,m)*Mathf.Pow(t, n)*Mathf.Pow(1-t, m-n);
    }

    private int BinomialCoefficient(int n, int m)
    {
        long numerator = 1;//分子
        long denominator = 1;//分母
        for (int i = 0; i < n; i++)
        {
            numerator *= m - i;
            denominator *= i + 1;
        }
        // For n=2 and m=4, this is 12/2 = 6.
        return (int)(numerator / denominator);
    }
}
