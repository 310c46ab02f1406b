/*
 * XML-serializable list of DifficultyData elements, with a Current property holding one entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class DifficultyDataList
{
    [XmlElement("DifficultyData")]
    public List<DifficultyData> DifficultyData
    {
        get;
        set;
    }
    public DifficultyData Current
    {
        get;
        set;
    }
}
