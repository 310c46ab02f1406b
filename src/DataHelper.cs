/*
 * XML-mapped classes for mission and tips configuration. Each list holds one entry per language,
 * each entry holds its items, and VB.Init fills Current with the entry for the chosen language
 * once loading ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class MissionDataList
{
    [XmlElement("MissionData")]
    public List<MissionData> MissionData { get; set; }
    /// <summary>
    /// VB.Init assigns this after deserializing, picking MissionData by language index, so it is
    /// unset until then.
    /// </summary>
    public MissionData Current { get; set; }
}

public class MissionData
{
    [XmlAttribute("Index")]
    public int Index { get; set; }
    [XmlAttribute("Name")]
    public string Name { get; set; }
    [XmlElement("MissionItem")]
    public List<MissionItem> MissionItem { get; set; }
}

public class MissionItem
{
    [XmlAttribute("Index")]
    public int Index { get; set; }
    [XmlAttribute("Name")]
    public string Name { get; set; }
    [XmlAttribute("BonusTips")]
    public string BonusTips { get; set; }
    [XmlAttribute("Description1")]
    public string Description1 { get; set; }
    [XmlAttribute("Description2")]
    public string Description2 { get; set; }
    [XmlAttribute("Bonus1")]
    public string Bonus1 { get; set; }
    [XmlAttribute("Bonus2")]
    public string Bonus2 { get; set; }
    [XmlElement("MissionType")]
    [System.Obsolete("")]
    public string missionType { get; set; }
    /// <summary>
    /// Parses the raw missionType text on every read, ignoring case; Enum.Parse throws if that text
    /// is null or names no MissionType member.
    /// </summary>
    public MissionType MissionType { get { return (MissionType)System.Enum.Parse(typeof(MissionType), missionType,true); } }
    [XmlElement("MissionScene")]
    [System.Obsolete("")]
    public string missionScene { get; set; }
    /// <summary>
    /// Same on-read parse as MissionType, here against CityCategory; the raw missionScene text must
    /// name a city.
    /// </summary>
    public CityCategory MissionScene { get { return (CityCategory)System.Enum.Parse(typeof(CityCategory), missionScene,true); } }
    [XmlElement("MissionValue")]
    public int MissionValue { get; set; }
    [XmlElement("MissionCondition")]
    public int MissionCondition { get; set; }
    [XmlElement("BonusType")]
    [System.Obsolete("")]
    public string bonusType { get; set; }
    /// <summary>
    /// Same on-read parse for the bonus type; an unknown or missing bonusType throws here and not
    /// at load time.
    /// </summary>
    public BonusType BonusType { get { return (BonusType)System.Enum.Parse(typeof(BonusType), bonusType, true); } }
    [XmlElement("BonusValue")]
    public int BonusValue { get; set; }
}

public class TipsDataList
{
    [XmlElement("TipsData")]
    public List<TipsData> TipsData { get; set; }
    /// <summary>
    /// Set by VB.Init to the TipsData entry at the language index.
    /// </summary>
    public TipsData Current { get; set; }
}

public class TipsData
{
    [XmlAttribute("Index")]
    public int Index { get; set; }
    [XmlAttribute("Name")]
    public string Name { get; set; }
    [XmlElement("TipsDataItem")]
    public List<TipsDataItem> TipsDataItem { get; set; }
}

public class TipsDataItem
{
    [XmlAttribute("Index")]
    public int Index { get; set; }
    [XmlAttribute("Text")]
    public string Text { get; set; }
}
