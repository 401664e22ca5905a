/*
 * One filter table row holding a single text entry.
 */
using System;

[Serializable]
public class FilterElement : BaseTableElement {
        public string m_strText;
}
