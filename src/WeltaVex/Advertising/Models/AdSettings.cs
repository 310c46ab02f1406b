/*
 * Defines the advertising configuration that is read from XML: a root with shared timing values, a
 * list of providers each holding its placements, and per-culture descriptors with probability
 * tables. XmlSerializer builds these objects through their public parameterless constructors and
 * settable properties. Several XML names differ from the property names, such as "AdTypes" for
 * Providers and "WH" for Id. The file also holds the fixed set of recognized provider names and
 * the event-args type used to report ad failures.
 */
using System.Xml.Serialization;

namespace WeltaVex.Advertising.Models
{
    [XmlRootAttribute("AdSettings")]
    public class AdSettings
    {
        public AdSettings() { }

        [XmlElement("Common")]
        public AdCommon Common { get; set; }

        /// <summary>
        /// Serialized as an &lt;AdTypes&gt; wrapper whose children are &lt;AdType&gt; elements, so
        /// the XML names do not match the property name.
        /// </summary>
        [XmlArrayAttribute("AdTypes")]
        [XmlArrayItem("AdType", typeof(AdProvider))]
        public AdProvider[] Providers { get; set; }


        /// <summary>
        /// Serialized as a &lt;CultureDescriptors&gt; wrapper holding &lt;AdCultureDescriptor&gt;
        /// children.
        /// </summary>
        [XmlArrayItem("AdCultureDescriptor", typeof(AdCultureDescriptor))]
        [XmlArrayAttribute("CultureDescriptors")]
        public AdCultureDescriptor[] CultureDescriptors { get; set; }


        public const string DefaultCulture = "default";
        
    }


    /// <summary>
    /// Integer values read from attributes of the &lt;Common&gt; element; any attribute left out of
    /// the XML stays at 0.
    /// </summary>
    public class AdCommon
    {
        public AdCommon() { }

        [XmlAttribute("Interval")]
        public int Interval { get; set; }

        [XmlAttribute("IntervalAfterFailed")]
        public int IntervalAfterFailed { get; set; }

        [XmlAttribute("FullScreenWait")]
        public int FullScreenWait { get; set; }

        [XmlAttribute("OFullScreenWait")]
        public int OFullScreenWait { get; set; }

        [XmlAttribute("CFullScreenWait")]
        public int CFullScreenWait { get; set; }
        [XmlAttribute("FullScreenCloseRect")]
        public int FullScreenCloseRect { get; set; }
    }

    /// <summary>
    /// Per-culture settings picked by CultureName. Because XmlElement is used on an array, the XML
    /// repeats &lt;Probabilities&gt; elements directly inside the descriptor, with no wrapper
    /// element.
    /// </summary>
    public class AdCultureDescriptor{
    public AdCultureDescriptor(){}

    [XmlAttribute("CultureName")]
    public string CultureName { get; set; }

    [XmlAttribute("FullScreenProbability")]
    public int FullScreenProbability {
        get;
        set ;
    }
    [XmlAttribute("OFullScreenProbability")]
    public int OFullScreenProbability {get;set;}
    [XmlAttribute("CFullScreenProbability")]
    public int CFullScreenProbability { get; set; }

    [XmlElement("Probabilities")]
    public AdProbability[] AdProbabilities {get;set;}

    /// <summary>
    /// XML attribute matching is case-sensitive, so the file must spell it "PubCenterToEnUS" even
    /// though the property ends in "Us".
    /// </summary>
    [XmlAttribute("PubCenterToEnUS")]
    public bool PubCenterToEnUs { get; set; }
    
}
    /// <summary>
    /// One row of a culture's probability table, pairing a double probability with an AdType name
    /// and an AlternateAdType name.
    /// </summary>
    public class AdProbability{
    public AdProbability(){}

    [XmlAttribute("Probability")]
    public double Probability { get; set; }

    [XmlAttribute("AdType")]
    public string AdType { get; set; }
    
    [XmlAttribute("AlternateAdType")]
    public string AlternateAdType { get; set; }
}

    /// <summary>
    /// One provider entry, read from an &lt;AdType&gt; element.
    /// </summary>
    public class AdProvider
    {
        public class SupportedProviders {
            /// <summary>
            /// Returns the same array instance that Contains searches, so both always see the same
            /// list.
            /// </summary>
            public static string[] All {
            get { return SupportedTypes; }
        }

        public const string AEAd = "AEAd";
        public const string PubCenter = "PubCenter";
        public const string Vserv = "Vserv";
        public const string Wapstart = "Wapstart";
        public const string Admob = "Admob";
        /// <summary>
        /// Default is an alias for AEAd, not a sixth provider.
        /// </summary>
        public const string Default = AEAd;

        private static readonly string[] SupportedTypes = new[] {
            AEAd,
            PubCenter,
            Vserv,
            Wapstart,
            Admob
        };

        /// <summary>
        /// Null or empty input returns false. Otherwise both sides are lower-cased before
        /// comparing, so "pubcenter" matches PubCenter while "Pub Center" matches nothing.
        /// </summary>
        public static bool Contains(string provider) {
            if (string.IsNullOrEmpty(provider))
                return false;
            var cleanType = provider.ToLower();
            return System.Linq.Enumerable.Any(SupportedTypes, t => t.ToLower() == cleanType);
        }
    }
        
        public AdProvider()
        {
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Server")]
        public string Server { get; set; }

        [XmlAttribute("FullScreenServer")]
        public string FullscreenServer { get; set; }

        [XmlAttribute("Skip")]
        public int Skip { get; set; }

        [XmlAttribute("IsTest")]
        public bool IsTest { get; set; }

        /// <summary>
        /// Each &lt;Placement&gt; element sits directly inside its &lt;AdType&gt; element, with no
        /// wrapper.
        /// </summary>
        [XmlElement("Placement")]
        public AdPlacement[] AdPlacements { get; set; }
    }

    /// <summary>
    /// One ad slot of a provider. Its Id is read from the "WH" attribute.
    /// </summary>
    public class AdPlacement {
    /// <summary>
    /// Constant Id strings to compare against a placement's Id.
    /// </summary>
    public class PreDefinedIds {
        public const string Banner = "480_80";
        public const string Triangle = "165_225";
        public const string Fullscreen = "360_180"; 
        public const string LaunchFullscreen = "362_180";
        public const string QuitFullscreen = "361_180";
    }

    public AdPlacement() {}

    [XmlAttribute("WH")]
    public string Id { get; set; }

    [XmlAttribute("AppID")]
    public string AppId { get; set; }

    [XmlAttribute("SecondaryID")]
    public string SecondaryId { get; set; }

    [XmlAttribute("SecretKey")]
    public string SecretKey { get; set; }

    [XmlAttribute("IsFullScreen")]
    public bool IsFullScreen { get; set; }

    [XmlAttribute("Width")]
    public int Width { get; set; }

    [XmlAttribute("Height")]
    public int Height { get; set; }
}

    /// <summary>
    /// Carries the provider name, category, placement id and exception of a failed ad. The values
    /// are set once in the constructor and have private setters.
    /// </summary>
    public class AdExceptionArgs : System.EventArgs{
        public AdExceptionArgs(string provider, AdCategory category, string placement, System.Exception exception) {
            this.Provider = provider;
            this.Category = category;
            this.Placement = placement;
            this.Exception = exception;
        }

        public AdCategory Category { get; private set; }

        public string Provider { get; private set; }

        public string Placement { get; private set; }

        public System.Exception Exception { get; private set; }
    }

}
