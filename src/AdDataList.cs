/*
 * XML-serializable ad configuration: an AdDataList root holds repeated AdData elements, each with
 * an index, a name and three bool flags as attributes plus repeated AdItem children carrying
 * index, name, image and link attributes. XmlSerializer maps each property by the attribute or
 * element name given in its attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AdDataList
{
    /// <summary>
    /// XmlElement on a list without a wrapper makes each AdData a direct child of the root element
    /// rather than nesting the items inside a collection element.
    /// </summary>
    [XmlElement("AdData")]
    public List<AdData> AdData
    {
        get;
        set;
    }
}

public class AdData
{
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

    [XmlAttribute("IsTriangle")]
    public bool IsTriangle
    {
        get;
        set;
    }

    [XmlAttribute("IsBanner")]
    public bool IsBanner
    {
        get;
        set;
    }

    [XmlAttribute("IsFull")]
    public bool IsFull
    {
        get;
        set;
    }

    /// <summary>
    /// Same flattened form: each AdItem element sits directly inside its AdData element.
    /// </summary>
    [XmlElement("AdItem")]
    public List<AdItem> AdItem
    {
        get;
        set;
    }
}

public class AdItem
{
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

    [XmlAttribute("Image")]
    public string Image
    {
        get;
        set;
    }

    [XmlAttribute("Link")]
    public string Link
    {
        get;
        set;
    }
}
