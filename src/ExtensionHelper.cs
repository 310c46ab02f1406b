using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 本类提供一组有效的扩展方法
/// </summary>
public class ExtensionHelper {

	private static ExtensionHelper init;

	private ExtensionHelper () {}
	
	/// <summary>
	/// Init指向的ExtensionHelper实例的引用
	/// </summary>
	/// <value>The init.</value>
	public static ExtensionHelper Init
	{
		get { 
			if(init == null)
			{
				init = new ExtensionHelper();
			}
			return init;
		}
	}

	/// <summary>
	/// 计算一组元素的和
	/// </summary>
	/// <returns>The sum.</returns>
	/// <param name="a">一组元素.</param>
	public int Sum (int[] a) {
		// Throws on an empty array, because the end index becomes -1.
		return Sum (a, 0, a.Length - 1);
	}

	/// <summary>
	/// 计算从0索引到endIndex索引元素的和
	/// </summary>
	/// <returns>The sum.</returns>
	/// <param name="a">一组元素.</param>
	/// <param name="endIndex">结束索引.</param>
	public int Sum (int[] a, int endIndex) {
		return Sum (a, 0, endIndex);
	}

	/// <summary>
	/// 计算从startIndex索引到endIndex索引元素的和
	/// </summary>
	/// <returns>The sum.</returns>
	/// <param name="a">一组元素.</param>
	/// <param name="startIndex">开始索引.</param>
	/// <param name="endIndex">结束索引.</param>
	public int Sum (int[] a, int startIndex, int endIndex) {
		// Both bounds are inclusive. If startIndex is greater than endIndex it returns 0 without
		// throwing.
		if(startIndex < 0 || startIndex >= a.Length || endIndex < 0 || endIndex >= a.Length)
		{
			throw new IndexOutOfRangeException();
		}
		int sum = 0;
		for (int i = startIndex; i <= endIndex; i ++) {
			sum += a[i];
		}
		return sum;
	}

	/// <summary>
	/// 计算最大值并返回索引号
	/// </summary>
	/// <returns>The max.</returns>
	/// <param name="array">目标数组.</param>
	/// <param name="index">最大值的索引号.</param>
	public int Max (int[] array, out int index) {
		// Throws on an empty array. Ties keep the first index, because the comparison is strict.
		int max = array [0];
		index = 0;
		for (int i = 0; i < array.Length; i ++) {
			if(max < array[i])
			{
				max = array[i];
				index = i;
			}
		}
		return max;
	}

	/// <summary>
	/// 计算最小值并返回索引号
	/// </summary>
	/// <returns>The min.</returns>
	/// <param name="array">目标数组.</param>
	/// <param name="startIndex">开始索引号.</param>
	/// <param name="endIndex">结束索引号.</param>
	/// <param name="index">最小值的索引号.</param>
	public int Min (int[] array, int startIndex, int endIndex, out int index) {
		// endIndex equal to array.Length passes this check but fails the inclusive loop with an
		// out-of-range access.
		if(startIndex > endIndex || endIndex > array.Length)
		{
			throw new IndexOutOfRangeException("startIndex或endIndex参数有误！");
		}
		int min = array [startIndex];
		index = startIndex;
		for (int i = startIndex; i <= endIndex; i ++) {
			if(min > array[i])
			{
				min = array[i];
				index = i;
			}
		}
		return min;
	}

	/// <summary>
	/// 判断List<T>或者一组元素的集合类是否非空，有元素
	/// </summary>
	/// <returns><c>true</c>, if not empty was ised, <c>false</c> otherwise.</returns>
	/// <param name="iList">目标集合.</param>
	public bool IsNotEmpty (IList iList) {
		if (IsNotNull (iList) && iList.Count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 判断是否非空，不是null引用
	/// </summary>
	/// <returns><c>true</c>, if not null was ised, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool IsNotNull (object obj) {
		if (obj != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 判断非空集合的所有元素是否都为null
	/// </summary>
	/// <returns><c>true</c>, if all elements null was ised, <c>false</c> otherwise.</returns>
	/// <param name="iList">目标集合.</param>
	public bool IsAllElementsNull (IList iList) {
		// Empty or null lists give false, not true.
		if (IsNotEmpty (iList)) {
			bool hasNonNull = false;
			foreach (object obj in iList) {
				if (IsNotNull (obj)) {
					hasNonNull = true;
					break;
				}
			}
			if (!hasNonNull) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 判断某个目标点Vector2是否在x,y,width和height所确定的矩形内
	/// </summary>
	/// <returns><c>true</c>, if contains was ised, <c>false</c> otherwise.</returns>
	/// <param name="v">目标点Vector2.</param>
	/// <param name="x">x坐标.</param>
	/// <param name="y">y坐标.</param>
	/// <param name="width">矩形的宽度.</param>
	/// <param name="height">矩形的高度.</param>
	public bool Contains (Vector2 v, float x, float y, float width, float height) {
		// Edges count as inside. A negative width or height never matches.
		if (v.x >= x && v.x <= x + width && v.y >= y && v.y <= y + height) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 将一组元素的数组转换成List集合
	/// </summary>
	/// <returns>The list.</returns>
	/// <param name="array">数组.</param>
	public List<T> ToList<T> (T[] array) {
		List<T> iList = new List<T> ();
		foreach (T t in array) {
			iList.Add(t);
		}
		return iList;
	}

	/// <summary>
	/// 将枚举类型转换成List
	/// </summary>
	/// <returns>The values.</returns>
	public List<T> GetValues<T>()
	{
		Type enumType = typeof(T);
		List<T> iList = new List<T>();
		if (enumType.IsEnum)
		{
			// Reads the public static fields, which are the enum members, then sorts them by their
			// underlying values. A non-enum T gives an empty list.
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (FieldInfo field in fields)
			{
				iList.Add((T)field.GetValue(null));
			}
		}
		iList.Sort();
		return iList;
	}
}
