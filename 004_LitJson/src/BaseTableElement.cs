/// <summary>
/// Common row base, so every table's GetAt can return any row type through one signature.
/// </summary>
public class BaseTableElement
{
    public int m_iItemNumber;       //아이템 번호(int)
    public int m_iItemName;         //아이템 이름(StringNumber)
    public int m_iComment;          //아이템 설명(StringNumber)
    public int m_iTradeAble;        //거래 가능 여부? (일단 = 0, 아니면 =1)
    public int m_iItemPrice;        //구매 가격(int)
    public int m_iItemSellPrice;    //판매 가격
	public int m_iSellAble;         //판매 가능 여부? (일단 = 0, 아니면 =1)
    public int m_iStackNumber;      //장탄수
    public int m_iBatteryRecharge;  //회복용, 무기가 가지고 있는 장탄수가 증가하는 제한 (각 무기의 최대장탄수 - 해당 값)

    public int m_iItemType;         //아이템 타입
    public int m_iStimPackAttri;    //Stimpack(회복) 정보 (1. 체력 2. EP 3. BP)
    public int m_iLinkSkill;
    public int m_iIcon;

    public int m_iCash;
    
    public string m_strName;
    
    //EquipWeaponElement에서 사용중
    public int m_iRarity;
    public int m_iEquipType;
    public int m_iMinReqLev;
    public int m_iEquipLoc;
    public int m_iParam1;

	public BaseTableElement()
	{
        m_iItemNumber = 0;      //아이템 번호(int)
        m_iItemName = 0;        //아이템 이름(StringNumber)
        m_iComment = 0;         //아이템 설명(StringNumber)
        m_iTradeAble = 0;       //거래 가능 여부? (일단 = 0, 아니면 =1)
        m_iItemPrice = 0;       //구매 가격(int)
        m_iItemSellPrice = 0;   //판매 가격
		m_iSellAble = 0;        //판매 가능 여부? (일단 = 0, 아니면 =1)
        // The only field that does not default to zero: an unset stack count reads as 1.
        m_iStackNumber = 1;     //장탄수
        m_iBatteryRecharge = 0; //회복용, 무기가 가지고 있는 장탄수가 증가하는 제한 (각 무기의 최대장탄수 - 해당 값)
        
        m_iItemType = 0;        //아이템 타입
        m_iStimPackAttri = 0;   //Stimpack(회복) 정보 (1. 체력 2. EP 3. BP)
        m_iLinkSkill = 0;
        m_iIcon = 0;

        m_iCash = 0;
        
        // Empty rather than null, so reading m_strName.Length on an unfilled row does not throw.
        m_strName = "";
        
        //EquipWeaponElement에서 사용중
        m_iRarity = 0;
        m_iEquipType = 0;
        m_iMinReqLev = 0;
        m_iEquipLoc = 0;
        m_iParam1 = 0;
	}
}
