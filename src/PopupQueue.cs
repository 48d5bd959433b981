/*
 * Describes one entry waiting to be shown, with its name, a popup flag, a priority, and an
 * optional type and key-value tags.
 */
using System;
using System.Collections.Generic;
[System.Serializable]
public class PopupQueue
{
	public bool isPopup;

    public string name;

    public Type type;

    public PopupPriority priority;

    public List<System.Collections.Generic.KeyValuePair<object,object>> tagValues = new List<System.Collections.Generic.KeyValuePair<object,object>>();

    public PopupQueue(string _name,bool _isPopup,PopupPriority _priority,Type _type = null, List<System.Collections.Generic.KeyValuePair<object,object>> _tagValues = null)
    {
        name = _name;
        isPopup = _isPopup;
        priority = _priority;
        type = _type;
		// This overwrites the field's empty-list initializer, so tagValues is null when no list is
		// passed.
		tagValues = _tagValues;
    }
}
