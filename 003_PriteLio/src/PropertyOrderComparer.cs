using System;
using System.Collections;
using System.Reflection;

// Comparer class that compares an object's property (e.g., key) to reference the _orderList
// This lets us organize lists by their orders in a FFRHelper enum
internal class PropertyOrderComparer : IComparer
{
    private IList _orderList;
    private string _propertyName;

    public PropertyOrderComparer(string propertyName, IList orderList)
    {
        _propertyName = propertyName;
        _orderList = orderList;
    }

    public int Compare(object x, object y)
    {
        object valueX = GetPropertyValue(x, _propertyName);
        object valueY = GetPropertyValue(y, _propertyName);

        // Compare them based on their index in the _orderList
        int indexX = _orderList.IndexOf(valueX);
        int indexY = _orderList.IndexOf(valueY);

        return indexX.CompareTo(indexY);
    }

    private object GetPropertyValue(object obj, string propName)
    {
        // Looks the property up on each object's own type; a missing property gives null, which
        // then sorts by where null sits in the list.
        PropertyInfo prop = obj.GetType().GetProperty(propName);
        if (prop != null)
        {
            return prop.GetValue(obj, null);
        }
        return null;
    }
}
