using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class to tell the policy framework, that a property has a special source
/// </summary>
public class WebPropertyListAttribute : WebPropertyAttribute
{
    private const char STRING_SEPERATOR = ';';

    public WebPropertyListAttribute() : base(null, true, PropertyValueOrigin.Local, true) { }

    public override string TranslateFromLocal(object value)
    {
        // A null value is not IEnumerable, so it throws here too.
        if(!(value is IEnumerable))
            throw new Exception("Values is not enumerable");

        IEnumerable list = value as IEnumerable;

        string paramString = string.Empty;

        // Every item, the last included, is followed by ';': [1,2] gives "1;2;".
        foreach(object o in list)
            paramString += o.ToString() + STRING_SEPERATOR;

        return paramString;
    }

    public IEnumerable TranslateFromRemote(string value){
        // Empty entries are dropped, so the trailing ';' adds none: "1;2;" gives "1", "2".
        return value.Split(new char[] { STRING_SEPERATOR }, StringSplitOptions.RemoveEmptyEntries);
    }
}
