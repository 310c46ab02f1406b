/*
 * Holds one difficulty level's settings for XmlSerializer: each scalar property maps to an XML
 * attribute, and repeated DifficultyDataItem child elements fill the list.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using PathologicalGames;
using LitJson;
public class DifficultyData
{
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to create instances while reading.
	/// </summary>
	public DifficultyData()
	{
	}

	//
	// 属性
	//
	[XmlAttribute("Index")]
	public int Index
	{
		get;
		set;
	}

	[XmlAttribute("Name")]
	public string Name
	{
		get;
		set;
	}

	[XmlAttribute("DodgeScore")]
	public int DodgeScore
	{
		get;
		set;
	}

	[XmlAttribute("BonusCount")]
	public int BonusCount
	{
		get;
		set;
	}

	[XmlAttribute("PizzaStayMinutes")]
	public int PizzaStayMinutes
	{
		get;
		set;
	}

	[XmlAttribute("FirstPizzaStayMinutes")]
	public int FirstPizzaStayMinutes
	{
		get;
		set;
	}

	/// <summary>
	/// The list has no initializer, so it is null until assigned.
	/// </summary>
	[XmlElement("DifficultyDataItem")]
	public List<DifficultyDataItem> DifficultyDataItem
	{
		get;
		set;
	}
}
