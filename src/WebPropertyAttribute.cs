using System;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Class to tell the policy framework, that a property has a special source
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public class WebPropertyAttribute : System.Attribute
{
    /// <summary>
    /// Constructor for a property without special name
    /// </summary>
    public WebPropertyAttribute(bool hasSpecialContent) : this(null, true, PropertyValueOrigin.Local, hasSpecialContent) { }

    /// <summary>
    /// Constructor for a property without special name
    /// </summary>
    public WebPropertyAttribute() : this(null) { }

    /// <summary>
    /// Constructor for a property with special name
    /// </summary>
    public WebPropertyAttribute(string webName) : this(webName, true, PropertyValueOrigin.Local, false) { }

    /// <summary>
    /// Constructor for a property with all parameters
    /// </summary>
    public WebPropertyAttribute(string webName, bool includeInUpdate, PropertyValueOrigin pref, bool hasSpecialContent)
    {
        Name = webName;
        IncludeInUpdate = includeInUpdate;
        ValuePreference = pref;
        HasSpecialContent = hasSpecialContent;
    }

    /// <summary>
    /// the special name of this property
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Null and empty both count as no special name, so GetName derives one from the property name.
    /// </summary>
    public bool HasSpecialName { get { return !string.IsNullOrEmpty(Name); } }
    public PropertyValueOrigin ValuePreference { get; private set; }
    public bool IncludeInUpdate { get; private set; }
    public bool HasSpecialContent { get; private set; }

    /// <summary>
    /// The only property settable outside the constructor.
    /// </summary>
    public object DefaultValue { get; set; }

    public string GetName(PropertyInfo prop)
    {
        if (!HasSpecialName)
        {
            // Puts an underscore before each capital not at a word start, then lowercases:
            // "HighScore" gives "high_score", "ID" gives "i_d".
            return Regex.Replace(prop.Name, "(\\B[A-Z])", "_$1").ToLower();
        }

        return Name;
    }

    /// <summary>
    /// The base returns null; subclasses override this to turn a local value into its web string.
    /// </summary>
    public virtual string TranslateFromLocal(object value) { return null; }
}
