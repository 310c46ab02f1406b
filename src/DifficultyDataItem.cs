/*
 * Holds one difficulty setting marked for XmlSerializer. Simple values such as Index, DeltaLevel
 * and HaveNPC arrive as XML attributes or single elements and go straight into auto-properties.
 * Most tuning values arrive as comma-separated text in public S_ string fields. Each S_ field is
 * paired with a private array cache and a get-only property. On first read, that property parses
 * the text through GetIntArraryFromString or GetFloatArraryFromString and keeps the result. So the
 * S_ fields must be filled before any array property is read, and bad or missing text fails on
 * that first read, not during loading.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using System.Globalization;

/// <summary>
/// XmlSerializer needs a public parameterless constructor, and the class gets one implicitly
/// because it declares none. No field has an initializer. So every S_ string and every cache starts
/// null, and each S_ string stays null unless its element is present in the XML.
/// </summary>
public class DifficultyDataItem
{
    /// <summary>
    /// Taken from the Index attribute. The attribute text is converted to int during
    /// deserialization, so a non-numeric value makes the load fail instead of leaving a default.
    /// </summary>
    [XmlAttribute("Index")]
    public int Index
    {
        get;
        set;
    }
    /// <summary>
    /// Kept as the raw attribute text. It is null when the attribute is absent, because no
    /// initializer supplies a fallback.
    /// </summary>
    [XmlAttribute("Name")]
    public string Name
    {
        get;
        set;
    }
    [XmlAttribute("DisplayName")]
    public string DisplayName
    {
        get;
        set;
    }
    /// <summary>
    /// The attribute name contains an underscore, and the XmlAttribute string must match it
    /// exactly. Changing only the C# property name keeps existing XML loading, but changing the
    /// string does not.
    /// </summary>
    [XmlAttribute("DisplayName_CN")]
    public string DisplayName_CN
    {
        get;
        set;
    }
    /// <summary>
    /// This is a single integer, not a list. An absent attribute leaves the int default of 0 rather
    /// than raising an error.
    /// </summary>
    [XmlAttribute("DeltaLevel")]
    public int DeltaLevel
    {
        get;
        set;
    }
    /// <summary>
    /// An absent attribute gives 0, just as DeltaLevel does. No code in this class checks it
    /// against the lengths of the parsed arrays below.
    /// </summary>
    [XmlAttribute("LevelCount")]
    public int LevelCount
    {
        get;
        set;
    }
    /// <summary>
    /// Parsed as an XML Schema boolean, so the text must be a form such as "true", "false", "1" or
    /// "0". An absent attribute leaves false.
    /// </summary>
    [XmlAttribute("HaveSkyBonus")]
    public bool HaveSkyBonus
    {
        get;
        set;
    }
    /// <summary>
    /// A single integer attribute, unlike the comma-separated sky score lists further down. Absent
    /// means 0.
    /// </summary>
    [XmlAttribute("SkyScoreMultiple")]
    public int SkyScoreMultiple
    {
        get;
        set;
    }
    [XmlAttribute("SkyGroupScoreMultiple")]
    public int SkyGroupScoreMultiple
    {
        get;
        set;
    }
    /// <summary>
    /// Defaults to false when the attribute is missing, because bool fields start false and nothing
    /// here sets them otherwise.
    /// </summary>
    [XmlAttribute("HaveNPC")]
    public bool HaveNPC
    {
        get;
        set;
    }

    #region String

    // map
    [XmlElement("MaxStepsHeight")]
    public string S_MaxStepsHeight;
    /// <summary>
    /// Each private array here caches the parsed form of the S_ field declared just above it, and
    /// stays null until its public property is first read. XmlSerializer only handles public
    /// members, so these caches are neither filled nor written out by it.
    /// </summary>
    private int[] maxstepsheight;
    [XmlElement("MinStepsHeight")]
    public string S_MinStepsHeight;
    /// <summary>
    /// Pairs with S_MinStepsHeight. Nothing in this class compares it with the MaxStepsHeight
    /// values, so a minimum above a maximum is accepted as written.
    /// </summary>
    private int[] minstepsheight;
    [XmlElement("MisleadingIndex")]
    public string S_MisleadingIndex;
    private int[] misleadingindex;
    [XmlElement("Door60Pby")]
    public string S_Door60Pby;
    private int[] door60pby;
    [XmlElement("Door45Pby")]
    public string S_Door45Pby;
    private int[] door45pby;
    [XmlElement("Door40Pby")]
    public string S_Door40Pby;
    private int[] door40pby;
    [XmlElement("Door35Pby")]
    public string S_Door35Pby;
    private int[] door35pby;
    [XmlElement("OneDoorPby")]
    public string S_OneDoorPby;
    private int[] onedoorpby;
    [XmlElement("TwoDoorPby")]
    public string S_TwoDoorPby;
    private int[] twodoorpby;
    [XmlElement("ThreeDoorPby")]
    public string S_ThreeDoorPby;
    private int[] threedoorpby;
    [XmlElement("MaxTimeForDelayWallShake")]
    public string S_MaxTimeForDelayWallShake;
    /// <summary>
    /// Float caches like this one are filled by GetFloatArraryFromString. Their S_ text may
    /// therefore contain decimals written with a dot, for example "0.5,1.25".
    /// </summary>
    private float[] maxtimefordelaywallshake;
    [XmlElement("MinTimeForDelayWallShake")]
    public string S_MinTimeForDelayWallShake;
    private float[] mintimefordelaywallshake;
    [XmlElement("DeltaTimeForDelayWallShake")]
    public string S_DeltaTimeForDelayWallShake;
    private float[] deltatimefordelaywallshake;

    /// <summary>
    /// The shake settings mix types. FirstDelayTime fields are parsed as floats, while TotalCount
    /// fields are parsed as ints, so a decimal written in a TotalCount element throws
    /// FormatException on first read.
    /// </summary>
    [XmlElement("TopWallShakeFirstDelayTime")]
    public string S_TopWallShakeFirstDelayTime;
    private float[] topwallshakefirstdelaytime;
    [XmlElement("TopWallShakeTotalCount")]
    public string S_TopWallShakeTotalCount;
    private int[] topwallshaketotalcount;
    [XmlElement("TogetherWallShakeFirstDelayTime")]
    public string S_TogetherWallShakeFirstDelayTime;
    private float[] togetherwallshakefirstdelaytime;
    [XmlElement("TogetherWallShakeTotalCount")]
    public string S_TogetherWallShakeTotalCount;
    private int[] togetherwallshaketotalcount;

    /// <summary>
    /// UpdateCount and CurrentUpdate are separate lists. No code here checks that the two have the
    /// same number of entries, so a caller indexing one by the other's length must guard itself.
    /// </summary>
    [XmlElement("TopWallToMergerUpdateCount")]
    public string S_TopWallToMergerUpdateCount;
    private int[] topwalltomergerupdatecount;
    [XmlElement("TopWallToMergerCurrentUpdate")]
    public string S_TopWallToMergerCurrentUpdate;
    private int[] topwalltomergercurrentupdate;
    [XmlElement("TopWallToReadyUpdateCount")]
    public string S_TopWallToReadyUpdateCount;
    private int[] topwalltoreadyupdatecount;
    [XmlElement("TopWallToReadyCurrentUpdate")]
    public string S_TopWallToReadyCurrentUpdate;
    private int[] topwalltoreadycurrentupdate;
    [XmlElement("TopWallToDisappearUpdateCount")]
    public string S_TopWallToDisappearUpdateCount;
    private int[] topwalltodisappearupdatecount;
    [XmlElement("TopWallToDisappearCurrentUpdate")]
    public string S_TopWallToDisappearCurrentUpdate;
    private int[] topwalltodisappearcurrentupdate;

    [XmlElement("BottomWallToDisappearUpdateCount")]
    public string S_BottomWallToDisappearUpdateCount;
    private int[] bottomwalltodisappearupdatecount;
    [XmlElement("BottomWallToDisappearCurrentUpdate")]
    public string S_BottomWallToDisappearCurrentUpdate;
    private int[] bottomwalltodisappearcurrentupdate;
    [XmlElement("BottomWallToReadyUpdateCount")]
    public string S_BottomWallToReadyUpdateCount;
    private int[] bottomwalltoreadyupdatecount;
    [XmlElement("BottomWallToReadyCurrentUpdate")]
    public string S_BottomWallToReadyCurrentUpdate;
    private int[] bottomwalltoreadycurrentupdate;

    /// <summary>
    /// The element names spell "Charater" as shown, and XML files must use that exact spelling. If
    /// the XmlElement string is edited, existing files stop filling this field, which then stays
    /// null and throws when the property is read.
    /// </summary>
    [XmlElement("CharaterDownMove")]
    public string S_CharaterDownMove;
    private int[] charaterdownmove;
    [XmlElement("CharaterUpMove")]
    public string S_CharaterUpMove;
    private int[] charaterupmove;
    [XmlElement("CharaterHorizontalMove")]
    public string S_CharaterHorizontalMove;
    private int[] charaterhorizontalmove;

    /// <summary>
    /// The three dodge lists are independent strings. Each is parsed and cached on its own, so
    /// reading one does not parse the others.
    /// </summary>
    [XmlElement("FirstCheckDodge")]
    public string S_FirstCheckDodge;
    private int[] firstcheckdodge;
    [XmlElement("SecondCheckDodge")]
    public string S_SecondCheckDodge;
    private int[] secondcheckdodge;
    [XmlElement("ThirdCheckDodge")]
    public string S_ThirdCheckDodge;
    private int[] thirdcheckdodge;

    [XmlElement("HeartAppearPby")]
    public string S_HeartAppearPby;
    private int[] heartappearpby;
    [XmlElement("ScoreAppearPby")]
    public string S_ScoreAppearPby;
    private int[] scoreappearpby;
    [XmlElement("PrimaryScoreAppearPby")]
    public string S_PrimaryScoreAppearPby;
    private int[] primaryscoreappearpby;
    [XmlElement("AdvancedScoreAppearPby")]
    public string S_AdvancedScoreAppearPby;
    private int[] advancedscoreappearpby;

    [XmlElement("SkyHeartAppearPby")]
    public string S_SkyHeartAppearPby;
    private int[] skyheartappearpby;
    [XmlElement("SkyHeartMoveSpeed")]
    public string S_SkyHeartMoveSpeed;
    private int[] skyheartmovespeed;

    [XmlElement("PropsAppearPby")]
    public string S_PropsAppearPby;
    private int[] propsappearpby;
    [XmlElement("PropsAssignPby")]
    public string S_PropsAssignPby;
    private int[] propsassignpby;
    [XmlElement("SkyPropsAppearPby")]
    public string S_SkyPropsAppearPby;
    private int[] skypropsappearpby;
    [XmlElement("SkyPropsMoveSpeed")]
    public string S_SkyPropsMoveSpeed;
    private int[] skypropsmovespeed;

    [XmlElement("SkyScoreAppearPby")]
    public string S_SkyScoreAppearPby;
    private int[] skyscoreappearpby;
    /// <summary>
    /// Like the other Max/Min pairs, this max list and the min list below are never compared with
    /// each other in this class.
    /// </summary>
    [XmlElement("SkyScoreMoveMaxSpeed")]
    public string S_SkyScoreMoveMaxSpeed;
    private int[] skyscoremovemaxspeed;
    [XmlElement("SkyScoreMoveMinSpeed")]
    public string S_SkyScoreMoveMinSpeed;
    private int[] skyscoremoveminspeed;
    [XmlElement("SkyScoreMaxCount")]
    public string S_SkyScoreMaxCount;
    private int[] skyscoremaxcount;
    [XmlElement("SkyScoreMinCount")]
    public string S_SkyScoreMinCount;
    private int[] skyscoremincount;
    [XmlElement("SkyGroupScoreAppearPby")]
    public string S_SkyGroupScoreAppearPby;
    private int[] skygroupscoreappearpby;
    [XmlElement("SkyGroupScoreMoveMaxSpeed")]
    public string S_SkyGroupScoreMoveMaxSpeed;
    private int[] skygroupscoremovemaxspeed;
    [XmlElement("SkyGroupScoreMoveMinSpeed")]
    public string S_SkyGroupScoreMoveMinSpeed;
    private int[] skygroupscoremoveminspeed;
    [XmlElement("SkyGroupScoreMaxCount")]
    public string S_SkyGroupScoreMaxCount;
    private int[] skygroupscoremaxcount;
    [XmlElement("SkyGroupScoreMinCount")]
    public string S_SkyGroupScoreMinCount;
    private int[] skygroupscoremincount;
    [XmlElement("PrimarySkyScoreAppearPby")]
    public string S_PrimarySkyScoreAppearPby;
    private int[] primaryskyscoreappearpby;
    [XmlElement("AdvancedSkyScoreAppearPby")]
    public string S_AdvancedSkyScoreAppearPby;
    private int[] advancedskyscoreappearpby;
    [XmlElement("PrimarySkyGroupScoreAppearPby")]
    public string S_PrimarySkyGroupScoreAppearPby;
    private int[] primaryskygroupscoreappearpby;
    [XmlElement("AdvancedSkyGroupScoreAppearPby")]
    public string S_AdvancedSkyGroupScoreAppearPby;
    private int[] advancedskygroupscoreappearpby;

    [XmlElement("UseMagnetUpdateCount")]
    public string S_UseMagnetUpdateCount;
    private int[] usemagnetupdatecount;

    [XmlElement("ScoreValue")]
    public string S_ScoreValue;
    private int[] scorevalue;
    /// <summary>
    /// Unlike the neighbouring elements, this is a single integer deserialized directly into an
    /// auto-property, with no comma list and no cache. A value like "1,2" therefore fails the whole
    /// load, and an absent element leaves 0.
    /// </summary>
    [XmlElement("HeartValue")]
    public int HeartValue
    {
        get;
        set;
    }

    [XmlElement("NPCAppearPby")]
    public string S_NPCAppearPby;
    private int[] npcappearpby;
    [XmlElement("NPCMoveSpeed")]
    public string S_NPCMoveSpeed;
    private int[] npcmovespeed;
    [XmlElement("NPCWaitTimeInDoor")]
    public string S_NPCWaitTimeInDoor;
    /// <summary>
    /// Parsed as floats even though the neighbouring NPC lists are ints, so decimals are allowed
    /// here.
    /// </summary>
    private float[] npcwaittimeindoor;
    [XmlElement("NPCSmartPby")]
    public string S_NPCSmartPby;
    private int[] npcsmartpby;
    [XmlElement("NPCDrivenOutPby")]
    public string S_NPCDrivenOutPby;
    private int[] npcdrivenoutpby;

    [XmlElement("SceneDoorAppearPby")]
    public string S_SceneDoorAppearPby;
    private int[] scenedoorappearpby;
    [XmlElement("SceneAssignPby")]
    public string S_SceneAssignPby;
    private int[] sceneassignpby;
    [XmlElement("MaxStayStage")]
    public string S_MaxStayStage;
    private int[] maxstaystage;
    [XmlElement("MinStayStage")]
    public string S_MinStayStage;
    private int[] minstaystage;

    [XmlElement("PizzaAppearPby")]
    public string S_PizzaAppearPby;
    private int[] pizzaappearpby;
    [XmlElement("SkyPizzaAppearPby")]
    public string S_SkyPizzaAppearPby;
    private int[] skypizzaappearpby;
    [XmlElement("SkyPizzaMoveSpeed")]
    public string S_SkyPizzaMoveSpeed;
    private int[] skypizzamovespeed;
    [XmlElement("PizzaNeedShowCount")]
    public string S_PizzaNeedShowCount;
    private int[] pizzaneedshowcount;
    /// <summary>
    /// Also a single integer element rather than a list. It has no backing cache and no lazy parse,
    /// and it is 0 when missing.
    /// </summary>
    [XmlElement("IgnorePizzaAppearPbyCount")]
    public int IgnorePizzaAppearPbyCount
    {
        get;
        set;
    }

    // map
    [XmlElement("BumpMaxStepsHeight")]
    public string S_BumpMaxStepsHeight;
    /// <summary>
    /// The Bump fields repeat a subset of the element names above with a "Bump" prefix. Each has
    /// its own text and its own cache, so the two sets are parsed and stored independently of each
    /// other.
    /// </summary>
    private int[] bumpmaxstepsheight;
    [XmlElement("BumpMinStepsHeight")]
    public string S_BumpMinStepsHeight;
    private int[] bumpminstepsheight;
    [XmlElement("BumpDoor60Pby")]
    public string S_BumpDoor60Pby;
    private int[] bumpdoor60pby;
    [XmlElement("BumpDoor45Pby")]
    public string S_BumpDoor45Pby;
    private int[] bumpdoor45pby;
    [XmlElement("BumpDoor40Pby")]
    public string S_BumpDoor40Pby;
    private int[] bumpdoor40pby;
    [XmlElement("BumpDoor35Pby")]
    public string S_BumpDoor35Pby;
    private int[] bumpdoor35pby;
    [XmlElement("BumpOneDoorPby")]
    public string S_BumpOneDoorPby;
    private int[] bumponedoorpby;
    [XmlElement("BumpTwoDoorPby")]
    public string S_BumpTwoDoorPby;
    private int[] bumptwodoorpby;
    [XmlElement("BumpThreeDoorPby")]
    public string S_BumpThreeDoorPby;
    private int[] bumpthreedoorpby;

    /// <summary>
    /// A float pair like the non-Bump delay times. There is no Bump counterpart to
    /// DeltaTimeForDelayWallShake in this class.
    /// </summary>
    [XmlElement("BumpMaxTimeForDelayWallShake")]
    public string S_BumpMaxTimeForDelayWallShake;
    private float[] bumpmaxtimefordelaywallshake;
    [XmlElement("BumpMinTimeForDelayWallShake")]
    public string S_BumpMinTimeForDelayWallShake;
    private float[] bumpmintimefordelaywallshake;

    /// <summary>
    /// The five Bump NPC lists mirror the NPC lists above. Only the wait time is float, and the
    /// other four are parsed as ints.
    /// </summary>
    [XmlElement("BumpNPCAppearPby")]
    public string S_BumpNPCAppearPby;
    private int[] bumpnpcappearpby;
    [XmlElement("BumpNPCMoveSpeed")]
    public string S_BumpNPCMoveSpeed;
    private int[] bumpnpcmovespeed;
    [XmlElement("BumpNPCWaitTimeInDoor")]
    public string S_BumpNPCWaitTimeInDoor;
    private float[] bumpnpcwaittimeindoor;
    [XmlElement("BumpNPCSmartPby")]
    public string S_BumpNPCSmartPby;
    private int[] bumpnpcsmartpby;
    [XmlElement("BumpNPCDrivenOutPby")]
    public string S_BumpNPCDrivenOutPby;
    private int[] bumpnpcdrivenoutpby;

    #endregion

    #region Int Array

    /// <summary>
    /// The property is get-only, so callers cannot replace the array. However, it returns the
    /// cached array itself, so writing into its elements changes what every later read on this
    /// instance sees.
    /// </summary>
    public int[] MaxStepsHeight
    {
        get
        {
            // The null test is the only guard, so parsing runs once per instance. If
            // S_MaxStepsHeight is reassigned after the first read, the old cached array keeps
            // being returned. If parsing throws, the cache stays null and the next read tries
            // again.
            if (maxstepsheight == null)
            {
                // For example, S_MaxStepsHeight of "3, 5,8" becomes {3, 5, 8}: the text is split
                // into three pieces and spaces are removed before each piece is parsed.
                maxstepsheight = GetIntArraryFromString(S_MaxStepsHeight);
            }
            // Every later call reaches this line without parsing, returning the same array
            // instance.
            return maxstepsheight;
        }
    }
    public int[] MinStepsHeight
    {
        get
        {
            if (minstepsheight == null)
            {
                minstepsheight = GetIntArraryFromString(S_MinStepsHeight);
            }
            return minstepsheight;
        }
    }
    public int[] MisleadingIndex
    {
        get
        {
            if (misleadingindex == null)
            {
                misleadingindex = GetIntArraryFromString(S_MisleadingIndex);
            }
            return misleadingindex;
        }
    }
    /// <summary>
    /// This follows the same lazy pattern as MaxStepsHeight, as do all the door lists that follow.
    /// The array length is whatever number of comma-separated values the element held.
    /// </summary>
    public int[] Door60Pby
    {
        get
        {
            if (door60pby == null)
            {
                door60pby = GetIntArraryFromString(S_Door60Pby);
            }
            return door60pby;
        }
    }
    public int[] Door45Pby
    {
        get
        {
            if (door45pby == null)
            {
                door45pby = GetIntArraryFromString(S_Door45Pby);
            }
            return door45pby;
        }
    }
    public int[] Door40Pby
    {
        get
        {
            if (door40pby == null)
            {
                door40pby = GetIntArraryFromString(S_Door40Pby);
            }
            return door40pby;
        }
    }
    public int[] Door35Pby
    {
        get
        {
            if (door35pby == null)
            {
                door35pby = GetIntArraryFromString(S_Door35Pby);
            }
            return door35pby;
        }
    }
    public int[] OneDoorPby
    {
        get
        {
            if (onedoorpby == null)
            {
                onedoorpby = GetIntArraryFromString(S_OneDoorPby);
            }
            return onedoorpby;
        }
    }
    public int[] TwoDoorPby
    {
        get
        {
            if (twodoorpby == null)
            {
                twodoorpby = GetIntArraryFromString(S_TwoDoorPby);
            }
            return twodoorpby;
        }
    }
    public int[] ThreeDoorPby
    {
        get
        {
            if (threedoorpby == null)
            {
                threedoorpby = GetIntArraryFromString(S_ThreeDoorPby);
            }
            return threedoorpby;
        }
    }

    /// <summary>
    /// Same lazy caching, but through the float parser. For example, "0.5, 1.25" becomes {0.5f,
    /// 1.25f}.
    /// </summary>
    public float[] MaxTimeForDelayWallShake
    {
        get
        {
            if (maxtimefordelaywallshake == null)
            {
                maxtimefordelaywallshake = GetFloatArraryFromString(S_MaxTimeForDelayWallShake);
            }
            return maxtimefordelaywallshake;
        }
    }
    public float[] MinTimeForDelayWallShake
    {
        get
        {
            if (mintimefordelaywallshake == null)
            {
                mintimefordelaywallshake = GetFloatArraryFromString(S_MinTimeForDelayWallShake);
            }
            return mintimefordelaywallshake;
        }
    }
    /// <summary>
    /// This list has no Bump counterpart, so only S_DeltaTimeForDelayWallShake feeds it.
    /// </summary>
    public float[] DeltaTimeForDelayWallShake
    {
        get
        {
            if (deltatimefordelaywallshake == null)
            {
                deltatimefordelaywallshake = GetFloatArraryFromString(S_DeltaTimeForDelayWallShake);
            }
            return deltatimefordelaywallshake;
        }
    }
    public float[] TopWallShakeFirstDelayTime
    {
        get
        {
            if (topwallshakefirstdelaytime == null)
            {
                topwallshakefirstdelaytime = GetFloatArraryFromString(S_TopWallShakeFirstDelayTime);
            }
            return topwallshakefirstdelaytime;
        }
    }
    /// <summary>
    /// Parsed as ints, while the matching first-delay list beside it is float. The two arrays are
    /// cached separately and may differ in length.
    /// </summary>
    public int[] TopWallShakeTotalCount
    {
        get
        {
            if (topwallshaketotalcount == null)
            {
                topwallshaketotalcount = GetIntArraryFromString(S_TopWallShakeTotalCount);
            }
            return topwallshaketotalcount;
        }
    }
    public float[] TogetherWallShakeFirstDelayTime
    {
        get
        {
            if (togetherwallshakefirstdelaytime == null)
            {
                togetherwallshakefirstdelaytime = GetFloatArraryFromString(S_TogetherWallShakeFirstDelayTime);
            }
            return togetherwallshakefirstdelaytime;
        }
    }
    public int[] TogetherWallShakeTotalCount
    {
        get
        {
            if (togetherwallshaketotalcount == null)
            {
                togetherwallshaketotalcount = GetIntArraryFromString(S_TogetherWallShakeTotalCount);
            }
            return togetherwallshaketotalcount;
        }
    }
    /// <summary>
    /// The update count and current update lists for top and bottom walls are each parsed lazily on
    /// their own first read, in whatever order callers access them.
    /// </summary>
    public int[] TopWallToMergerUpdateCount
    {
        get
        {
            if (topwalltomergerupdatecount == null)
            {
                topwalltomergerupdatecount = GetIntArraryFromString(S_TopWallToMergerUpdateCount);
            }
            return topwalltomergerupdatecount;
        }
    }
    public int[] TopWallToMergerCurrentUpdate
    {
        get
        {
            if (topwalltomergercurrentupdate == null)
            {
                topwalltomergercurrentupdate = GetIntArraryFromString(S_TopWallToMergerCurrentUpdate);
            }
            return topwalltomergercurrentupdate;
        }
    }
    public int[] TopWallToReadyUpdateCount
    {
        get
        {
            if (topwalltoreadyupdatecount == null)
            {
                topwalltoreadyupdatecount = GetIntArraryFromString(S_TopWallToReadyUpdateCount);
            }
            return topwalltoreadyupdatecount;
        }
    }
    public int[] TopWallToReadyCurrentUpdate
    {
        get
        {
            if (topwalltoreadycurrentupdate == null)
            {
                topwalltoreadycurrentupdate = GetIntArraryFromString(S_TopWallToReadyCurrentUpdate);
            }
            return topwalltoreadycurrentupdate;
        }
    }
    public int[] TopWallToDisappearUpdateCount
    {
        get
        {
            if (topwalltodisappearupdatecount == null)
            {
                topwalltodisappearupdatecount = GetIntArraryFromString(S_TopWallToDisappearUpdateCount);
            }
            return topwalltodisappearupdatecount;
        }
    }
    public int[] TopWallToDisappearCurrentUpdate
    {
        get
        {
            if (topwalltodisappearcurrentupdate == null)
            {
                topwalltodisappearcurrentupdate = GetIntArraryFromString(S_TopWallToDisappearCurrentUpdate);
            }
            return topwalltodisappearcurrentupdate;
        }
    }
    public int[] BottomWallToDisappearUpdateCount
    {
        get
        {
            if (bottomwalltodisappearupdatecount == null)
            {
                bottomwalltodisappearupdatecount = GetIntArraryFromString(S_BottomWallToDisappearUpdateCount);
            }
            return bottomwalltodisappearupdatecount;
        }
    }
    public int[] BottomWallToDisappearCurrentUpdate
    {
        get
        {
            if (bottomwalltodisappearcurrentupdate == null)
            {
                bottomwalltodisappearcurrentupdate = GetIntArraryFromString(S_BottomWallToDisappearCurrentUpdate);
            }
            return bottomwalltodisappearcurrentupdate;
        }
    }
    public int[] BottomWallToReadyUpdateCount
    {
        get
        {
            if (bottomwalltoreadyupdatecount == null)
            {
                bottomwalltoreadyupdatecount = GetIntArraryFromString(S_BottomWallToReadyUpdateCount);
            }
            return bottomwalltoreadyupdatecount;
        }
    }
    public int[] BottomWallToReadyCurrentUpdate
    {
        get
        {
            if (bottomwalltoreadycurrentupdate == null)
            {
                bottomwalltoreadycurrentupdate = GetIntArraryFromString(S_BottomWallToReadyCurrentUpdate);
            }
            return bottomwalltoreadycurrentupdate;
        }
    }
    /// <summary>
    /// The getter name keeps the "Charater" spelling used by the field and element.
    /// </summary>
    public int[] CharaterDownMove
    {
        get
        {
            if (charaterdownmove == null)
            {
                charaterdownmove = GetIntArraryFromString(S_CharaterDownMove);
            }
            return charaterdownmove;
        }
    }
    public int[] CharaterUpMove
    {
        get
        {
            if (charaterupmove == null)
            {
                charaterupmove = GetIntArraryFromString(S_CharaterUpMove);
            }
            return charaterupmove;
        }
    }
    public int[] CharaterHorizontalMove
    {
        get
        {
            if (charaterhorizontalmove == null)
            {
                charaterhorizontalmove = GetIntArraryFromString(S_CharaterHorizontalMove);
            }
            return charaterhorizontalmove;
        }
    }
    /// <summary>
    /// Each dodge check list is parsed only when its own property is read. A malformed
    /// ThirdCheckDodge element stays unnoticed until ThirdCheckDodge itself is accessed.
    /// </summary>
    public int[] FirstCheckDodge
    {
        get
        {
            if (firstcheckdodge == null)
            {
                firstcheckdodge = GetIntArraryFromString(S_FirstCheckDodge);
            }
            return firstcheckdodge;
        }
    }
    public int[] SecondCheckDodge
    {
        get
        {
            if (secondcheckdodge == null)
            {
                secondcheckdodge = GetIntArraryFromString(S_SecondCheckDodge);
            }
            return secondcheckdodge;
        }
    }
    public int[] ThirdCheckDodge
    {
        get
        {
            if (thirdcheckdodge == null)
            {
                thirdcheckdodge = GetIntArraryFromString(S_ThirdCheckDodge);
            }
            return thirdcheckdodge;
        }
    }
    /// <summary>
    /// This is an int list parsed from S_HeartAppearPby. It is separate from HeartValue, which is a
    /// single integer read at load time.
    /// </summary>
    public int[] HeartAppearPby
    {
        get
        {
            if (heartappearpby == null)
            {
                heartappearpby = GetIntArraryFromString(S_HeartAppearPby);
            }
            return heartappearpby;
        }
    }
    public int[] ScoreAppearPby
    {
        get
        {
            if (scoreappearpby == null)
            {
                scoreappearpby = GetIntArraryFromString(S_ScoreAppearPby);
            }
            return scoreappearpby;
        }
    }
    public int[] PrimaryScoreAppearPby
    {
        get
        {
            if (primaryscoreappearpby == null)
            {
                primaryscoreappearpby = GetIntArraryFromString(S_PrimaryScoreAppearPby);
            }
            return primaryscoreappearpby;
        }
    }
    public int[] AdvancedScoreAppearPby
    {
        get
        {
            if (advancedscoreappearpby == null)
            {
                advancedscoreappearpby = GetIntArraryFromString(S_AdvancedScoreAppearPby);
            }
            return advancedscoreappearpby;
        }
    }
    /// <summary>
    /// The sky lists in this group are all ints, including the move speeds, so fractional speeds
    /// cannot be written here.
    /// </summary>
    public int[] SkyHeartAppearPby
    {
        get
        {
            if (skyheartappearpby == null)
            {
                skyheartappearpby = GetIntArraryFromString(S_SkyHeartAppearPby);
            }
            return skyheartappearpby;
        }
    }
    public int[] SkyHeartMoveSpeed
    {
        get
        {
            if (skyheartmovespeed == null)
            {
                skyheartmovespeed = GetIntArraryFromString(S_SkyHeartMoveSpeed);
            }
            return skyheartmovespeed;
        }
    }
    public int[] PropsAppearPby
    {
        get
        {
            if (propsappearpby == null)
            {
                propsappearpby = GetIntArraryFromString(S_PropsAppearPby);
            }
            return propsappearpby;
        }
    }
    public int[] PropsAssignPby
    {
        get
        {
            if (propsassignpby == null)
            {
                propsassignpby = GetIntArraryFromString(S_PropsAssignPby);
            }
            return propsassignpby;
        }
    }
    public int[] SkyPropsAppearPby
    {
        get
        {
            if (skypropsappearpby == null)
            {
                skypropsappearpby = GetIntArraryFromString(S_SkyPropsAppearPby);
            }
            return skypropsappearpby;
        }
    }
    public int[] SkyPropsMoveSpeed
    {
        get
        {
            if (skypropsmovespeed == null)
            {
                skypropsmovespeed = GetIntArraryFromString(S_SkyPropsMoveSpeed);
            }
            return skypropsmovespeed;
        }
    }
    public int[] SkyScoreAppearPby
    {
        get
        {
            if (skyscoreappearpby == null)
            {
                skyscoreappearpby = GetIntArraryFromString(S_SkyScoreAppearPby);
            }
            return skyscoreappearpby;
        }
    }
    /// <summary>
    /// The max speed list is read independently of SkyScoreMoveMinSpeed. Any ordering between them
    /// is left to the caller.
    /// </summary>
    public int[] SkyScoreMoveMaxSpeed
    {
        get
        {
            if (skyscoremovemaxspeed == null)
            {
                skyscoremovemaxspeed = GetIntArraryFromString(S_SkyScoreMoveMaxSpeed);
            }
            return skyscoremovemaxspeed;
        }
    }
    public int[] SkyScoreMoveMinSpeed
    {
        get
        {
            if (skyscoremoveminspeed == null)
            {
                skyscoremoveminspeed = GetIntArraryFromString(S_SkyScoreMoveMinSpeed);
            }
            return skyscoremoveminspeed;
        }
    }
    public int[] SkyScoreMaxCount
    {
        get
        {
            if (skyscoremaxcount == null)
            {
                skyscoremaxcount = GetIntArraryFromString(S_SkyScoreMaxCount);
            }
            return skyscoremaxcount;
        }
    }
    public int[] SkyScoreMinCount
    {
        get
        {
            if (skyscoremincount == null)
            {
                skyscoremincount = GetIntArraryFromString(S_SkyScoreMinCount);
            }
            return skyscoremincount;
        }
    }
    /// <summary>
    /// The sky group score lists repeat the sky score pattern under their own elements, each with
    /// its own cache.
    /// </summary>
    public int[] SkyGroupScoreAppearPby
    {
        get
        {
            if (skygroupscoreappearpby == null)
            {
                skygroupscoreappearpby = GetIntArraryFromString(S_SkyGroupScoreAppearPby);
            }
            return skygroupscoreappearpby;
        }
    }
    public int[] SkyGroupScoreMoveMaxSpeed
    {
        get
        {
            if (skygroupscoremovemaxspeed == null)
            {
                skygroupscoremovemaxspeed = GetIntArraryFromString(S_SkyGroupScoreMoveMaxSpeed);
            }
            return skygroupscoremovemaxspeed;
        }
    }
    public int[] SkyGroupScoreMoveMinSpeed
    {
        get
        {
            if (skygroupscoremoveminspeed == null)
            {
                skygroupscoremoveminspeed = GetIntArraryFromString(S_SkyGroupScoreMoveMinSpeed);
            }
            return skygroupscoremoveminspeed;
        }
    }
    public int[] SkyGroupScoreMaxCount
    {
        get
        {
            if (skygroupscoremaxcount == null)
            {
                skygroupscoremaxcount = GetIntArraryFromString(S_SkyGroupScoreMaxCount);
            }
            return skygroupscoremaxcount;
        }
    }
    public int[] SkyGroupScoreMinCount
    {
        get
        {
            if (skygroupscoremincount == null)
            {
                skygroupscoremincount = GetIntArraryFromString(S_SkyGroupScoreMinCount);
            }
            return skygroupscoremincount;
        }
    }
    public int[] PrimarySkyScoreAppearPby
    {
        get
        {
            if (primaryskyscoreappearpby == null)
            {
                primaryskyscoreappearpby = GetIntArraryFromString(S_PrimarySkyScoreAppearPby);
            }
            return primaryskyscoreappearpby;
        }
    }
    public int[] AdvancedSkyScoreAppearPby
    {
        get
        {
            if (advancedskyscoreappearpby == null)
            {
                advancedskyscoreappearpby = GetIntArraryFromString(S_AdvancedSkyScoreAppearPby);
            }
            return advancedskyscoreappearpby;
        }
    }
    public int[] PrimarySkyGroupScoreAppearPby
    {
        get
        {
            if (primaryskygroupscoreappearpby == null)
            {
                primaryskygroupscoreappearpby = GetIntArraryFromString(S_PrimarySkyGroupScoreAppearPby);
            }
            return primaryskygroupscoreappearpby;
        }
    }
    public int[] AdvancedSkyGroupScoreAppearPby
    {
        get
        {
            if (advancedskygroupscoreappearpby == null)
            {
                advancedskygroupscoreappearpby = GetIntArraryFromString(S_AdvancedSkyGroupScoreAppearPby);
            }
            return advancedskygroupscoreappearpby;
        }
    }
    /// <summary>
    /// A single-entry element such as "30" still produces a one-element array, {30}.
    /// </summary>
    public int[] UseMagnetUpdateCount
    {
        get
        {
            if (usemagnetupdatecount == null)
            {
                usemagnetupdatecount = GetIntArraryFromString(S_UseMagnetUpdateCount);
            }
            return usemagnetupdatecount;
        }
    }
    /// <summary>
    /// ScoreValue is an int array parsed from text. HeartValue, by contrast, is a plain int, so the
    /// two are read differently by callers.
    /// </summary>
    public int[] ScoreValue
    {
        get
        {
            if (scorevalue == null)
            {
                scorevalue = GetIntArraryFromString(S_ScoreValue);
            }
            return scorevalue;
        }
    }
    public int[] NPCAppearPby
    {
        get
        {
            if (npcappearpby == null)
            {
                npcappearpby = GetIntArraryFromString(S_NPCAppearPby);
            }
            return npcappearpby;
        }
    }
    public int[] NPCMoveSpeed
    {
        get
        {
            if (npcmovespeed == null)
            {
                npcmovespeed = GetIntArraryFromString(S_NPCMoveSpeed);
            }
            return npcmovespeed;
        }
    }
    /// <summary>
    /// A float list parsed from S_NPCWaitTimeInDoor. A value written with a comma as the decimal
    /// mark would be split into two entries instead.
    /// </summary>
    public float[] NPCWaitTimeInDoor
    {
        get
        {
            if (npcwaittimeindoor == null)
            {
                npcwaittimeindoor = GetFloatArraryFromString(S_NPCWaitTimeInDoor);
            }
            return npcwaittimeindoor;
        }
    }
    public int[] NPCSmartPby
    {
        get
        {
            if (npcsmartpby == null)
            {
                npcsmartpby = GetIntArraryFromString(S_NPCSmartPby);
            }
            return npcsmartpby;
        }
    }
    public int[] NPCDrivenOutPby
    {
        get
        {
            if (npcdrivenoutpby == null)
            {
                npcdrivenoutpby = GetIntArraryFromString(S_NPCDrivenOutPby);
            }
            return npcdrivenoutpby;
        }
    }
    /// <summary>
    /// The scene lists are parsed like the others. An empty element gives the empty string, which
    /// fails parsing with FormatException on first read.
    /// </summary>
    public int[] SceneDoorAppearPby
    {
        get
        {
            if (scenedoorappearpby == null)
            {
                scenedoorappearpby = GetIntArraryFromString(S_SceneDoorAppearPby);
            }
            return scenedoorappearpby;
        }
    }
    public int[] SceneAssignPby
    {
        get
        {
            if (sceneassignpby == null)
            {
                sceneassignpby = GetIntArraryFromString(S_SceneAssignPby);
            }
            return sceneassignpby;
        }
    }
    /// <summary>
    /// The stay-stage max and min lists are cached separately, and no check ties one to the other.
    /// </summary>
    public int[] MaxStayStage
    {
        get
        {
            if (maxstaystage == null)
            {
                maxstaystage = GetIntArraryFromString(S_MaxStayStage);
            }
            return maxstaystage;
        }
    }
    public int[] MinStayStage
    {
        get
        {
            if (minstaystage == null)
            {
                minstaystage = GetIntArraryFromString(S_MinStayStage);
            }
            return minstaystage;
        }
    }
    /// <summary>
    /// The pizza lists are ints. IgnorePizzaAppearPbyCount, declared earlier, is not a list and has
    /// no property here.
    /// </summary>
    public int[] PizzaAppearPby
    {
        get
        {
            if (pizzaappearpby == null)
            {
                pizzaappearpby = GetIntArraryFromString(S_PizzaAppearPby);
            }
            return pizzaappearpby;
        }
    }
    public int[] SkyPizzaAppearPby
    {
        get
        {
            if (skypizzaappearpby == null)
            {
                skypizzaappearpby = GetIntArraryFromString(S_SkyPizzaAppearPby);
            }
            return skypizzaappearpby;
        }
    }
    public int[] SkyPizzaMoveSpeed
    {
        get
        {
            if (skypizzamovespeed == null)
            {
                skypizzamovespeed = GetIntArraryFromString(S_SkyPizzaMoveSpeed);
            }
            return skypizzamovespeed;
        }
    }
    /// <summary>
    /// The same lazy parse applies. A trailing comma such as "2,4," produces an empty last piece
    /// and fails on first read.
    /// </summary>
    public int[] PizzaNeedShowCount
    {
        get
        {
            if (pizzaneedshowcount == null)
            {
                pizzaneedshowcount = GetIntArraryFromString(S_PizzaNeedShowCount);
            }
            return pizzaneedshowcount;
        }
    }

    /// <summary>
    /// This reads only S_BumpMaxStepsHeight and never falls back to MaxStepsHeight. If the Bump
    /// element is absent, the null string makes the first read throw.
    /// </summary>
    public int[] BumpMaxStepsHeight
    {
        get
        {
            if (bumpmaxstepsheight == null)
            {
                bumpmaxstepsheight = GetIntArraryFromString(S_BumpMaxStepsHeight);
            }
            return bumpmaxstepsheight;
        }
    }
    public int[] BumpMinStepsHeight
    {
        get
        {
            if (bumpminstepsheight == null)
            {
                bumpminstepsheight = GetIntArraryFromString(S_BumpMinStepsHeight);
            }
            return bumpminstepsheight;
        }
    }
    public int[] BumpDoor60Pby
    {
        get
        {
            if (bumpdoor60pby == null)
            {
                bumpdoor60pby = GetIntArraryFromString(S_BumpDoor60Pby);
            }
            return bumpdoor60pby;
        }
    }
    public int[] BumpDoor45Pby
    {
        get
        {
            if (bumpdoor45pby == null)
            {
                bumpdoor45pby = GetIntArraryFromString(S_BumpDoor45Pby);
            }
            return bumpdoor45pby;
        }
    }
    public int[] BumpDoor40Pby
    {
        get
        {
            if (bumpdoor40pby == null)
            {
                bumpdoor40pby = GetIntArraryFromString(S_BumpDoor40Pby);
            }
            return bumpdoor40pby;
        }
    }
    public int[] BumpDoor35Pby
    {
        get
        {
            if (bumpdoor35pby == null)
            {
                bumpdoor35pby = GetIntArraryFromString(S_BumpDoor35Pby);
            }
            return bumpdoor35pby;
        }
    }
    public int[] BumpOneDoorPby
    {
        get
        {
            if (bumponedoorpby == null)
            {
                bumponedoorpby = GetIntArraryFromString(S_BumpOneDoorPby);
            }
            return bumponedoorpby;
        }
    }
    public int[] BumpTwoDoorPby
    {
        get
        {
            if (bumptwodoorpby == null)
            {
                bumptwodoorpby = GetIntArraryFromString(S_BumpTwoDoorPby);
            }
            return bumptwodoorpby;
        }
    }
    public int[] BumpThreeDoorPby
    {
        get
        {
            if (bumpthreedoorpby == null)
            {
                bumpthreedoorpby = GetIntArraryFromString(S_BumpThreeDoorPby);
            }
            return bumpthreedoorpby;
        }
    }

    /// <summary>
    /// Float parsing, as for MaxTimeForDelayWallShake. The Bump and non-Bump values are cached
    /// independently.
    /// </summary>
    public float[] BumpMaxTimeForDelayWallShake
    {
        get
        {
            if (bumpmaxtimefordelaywallshake == null)
            {
                bumpmaxtimefordelaywallshake = GetFloatArraryFromString(S_BumpMaxTimeForDelayWallShake);
            }
            return bumpmaxtimefordelaywallshake;
        }
    }
    public float[] BumpMinTimeForDelayWallShake
    {
        get
        {
            if (bumpmintimefordelaywallshake == null)
            {
                bumpmintimefordelaywallshake = GetFloatArraryFromString(S_BumpMinTimeForDelayWallShake);
            }
            return bumpmintimefordelaywallshake;
        }
    }

    /// <summary>
    /// The Bump NPC lists follow the NPC lists above, but they read only their own Bump-prefixed
    /// elements.
    /// </summary>
    public int[] BumpNPCAppearPby
    {
        get
        {
            if (bumpnpcappearpby == null)
            {
                bumpnpcappearpby = GetIntArraryFromString(S_BumpNPCAppearPby);
            }
            return bumpnpcappearpby;
        }
    }
    public int[] BumpNPCMoveSpeed
    {
        get
        {
            if (bumpnpcmovespeed == null)
            {
                bumpnpcmovespeed = GetIntArraryFromString(S_BumpNPCMoveSpeed);
            }
            return bumpnpcmovespeed;
        }
    }
    /// <summary>
    /// The only float list among the Bump NPC values.
    /// </summary>
    public float[] BumpNPCWaitTimeInDoor
    {
        get
        {
            if (bumpnpcwaittimeindoor == null)
            {
                bumpnpcwaittimeindoor = GetFloatArraryFromString(S_BumpNPCWaitTimeInDoor);
            }
            return bumpnpcwaittimeindoor;
        }
    }
    public int[] BumpNPCSmartPby
    {
        get
        {
            if (bumpnpcsmartpby == null)
            {
                bumpnpcsmartpby = GetIntArraryFromString(S_BumpNPCSmartPby);
            }
            return bumpnpcsmartpby;
        }
    }
    /// <summary>
    /// This is the last lazily parsed list, following the same null-check and cache pattern as all
    /// the others.
    /// </summary>
    public int[] BumpNPCDrivenOutPby
    {
        get
        {
            if (bumpnpcdrivenoutpby == null)
            {
                bumpnpcdrivenoutpby = GetIntArraryFromString(S_BumpNPCDrivenOutPby);
            }
            return bumpnpcdrivenoutpby;
        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Turns comma-separated text into an int array, one entry per piece and in the same order, so
    /// the length is the comma count plus one. The string must not be null, because Split is called
    /// on it directly. A failure on any piece aborts the whole array, so no partial result is
    /// returned.
    /// </summary>
    private int[] GetIntArraryFromString(string str)
    {
        // Split keeps empty pieces. So "", "1,,2" or a trailing comma each contain an empty piece,
        // which int.Parse rejects with FormatException.
        string[] unpackedarr = str.Split(',');
        // The array is sized to the piece count, so index i matches the i-th value in the text.
        int[] packedarr = new int[unpackedarr.Length];
        for (int i = 0; i < unpackedarr.Length; ++i)
        {
            // Replace removes every space, even inside a number, so "1 0" becomes 10. int.Parse
            // still accepts surrounding tabs or newlines and a leading sign, so "-2" parses.
            // Values outside the int range throw OverflowException, and InvariantCulture keeps the
            // parse independent of the machine's culture.
            packedarr[i] = int.Parse(unpackedarr[i].Replace(" ", string.Empty), CultureInfo.InvariantCulture);
        }

        // Each piece must parse, so the returned array is filled in every slot it has.
        return packedarr;
    }
    /// <summary>
    /// Works like GetIntArraryFromString but yields floats. The input must likewise be non-null,
    /// and empty pieces likewise fail.
    /// </summary>
    private float[] GetFloatArraryFromString(string str)
    {
        // Commas always separate values here, so no value can use a comma as its decimal mark or
        // as a thousands separator.
        string[] unpackedarr = str.Split(',');
        float[] packedarr = new float[unpackedarr.Length];
        for (int i = 0; i < unpackedarr.Length; ++i)
        {
            // InvariantCulture requires a dot as the decimal separator, for example "0.25" becomes
            // 0.25f, on every machine. The default float style also accepts exponent forms such as
            // "1e-3".
            packedarr[i] = float.Parse(unpackedarr[i].Replace(" ", string.Empty), CultureInfo.InvariantCulture);
        }

        // The result is stored by the calling property as its cache, so this array is the one all
        // later reads return.
        return packedarr;
    }
    #endregion
}
