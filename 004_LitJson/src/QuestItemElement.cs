/// <summary>
/// Serializable quest item table row whose fields are all integers.
/// </summary>
[System.Serializable]
public class QuestItemElement : BaseTableElement
{
    public int              m_iItemNumber;
    public int              m_iItemName;   
    public int              m_iComment;    
    public int              m_iQuestStart; 
    public int              m_iDelete;   
    public int              m_iIcon;            
}
