/*
 * Masks listed words in text and checks player names, using three character tries built from a
 * filter table. Init gets the table through a CnEvent, adds every non-empty black, white and name
 * entry to its own trie, and then sets the skip characters for the locale. CheckStringIgnoreBlank
 * calls SearchString at each start position; SearchString walks the black and white tries together
 * and returns a black match length, a negated allowed-word length, or zero, and black matches are
 * overwritten with asterisks. NameCheck rejects a name if it has a space, appears in a second
 * table, contains a black match or gets a hit from SearchNameFilter.
 */
using System;
using UnityEngine;


public class SlangChecker : MonoBehaviour
{
    /// <summary>
    /// Trie node. pNext is created only when a child is first added, so a node with a null pNext is
    /// a leaf, and bTerminate marks the end of a stored word.
    /// </summary>
    class WordNode
    {
        public bool bTerminate;
        public WordNode[] pNext;
    }

    /// <summary>
    /// Size of each child array; a character's UTF-16 code unit is used directly as the index.
    /// </summary>
    const int Max_Word_Value = 65535;

    /// <summary>
    /// Number of entries of pSkipCharacters that are checked; it stays 0 until InitLanguage runs.
    /// </summary>
    int iSkipCharacter = 0;
    ushort[] pSkipCharacters;
    ushort[] pTerminateChatacter;
    /// <summary>
    /// black holds words to mask, white holds words that are exempt from masking, and name holds
    /// words that are checked only by SearchNameFilter.
    /// </summary>
    WordNode pBlackRoot;
    WordNode pWhiteRoot;
    WordNode pNameRoot;


    void Awake()
    {
    }

    /// <summary>
    /// Must run before any check, because IsTerminateCharacter reads pTerminateChatacter and would
    /// throw while it is still null.
    /// </summary>
    public void Init()
    {
        CnEvent myReqEvent = new CnEvent((int)GlobalManager.STATE.TABLEMANAGER, 0);
        CnEvent.SendEvent(myReqEvent, new object[1] { TableContainer.TableObject.FilterTable });
        FilterTableScript myTable = (FilterTableScript)myReqEvent[0];

        pTerminateChatacter = new ushort[3];
        string nullStr = "\0";
        string enterStr = "\n";
        pTerminateChatacter[0] = nullStr[0];
        pTerminateChatacter[1] = enterStr[0];
        // Code 13 is carriage return, so a word ends at a null, a line feed or a carriage return.
        pTerminateChatacter[2] = (char)13;

        pBlackRoot = new WordNode();
        pWhiteRoot = new WordNode();
        pNameRoot = new WordNode();

        FilterElement[] whiteFilter = myTable.m_pWhiteFilterData;
        int iWhiteCount = whiteFilter.Length;

        for (int i = 0; i < iWhiteCount; i++)
        {
            FilterElement filterEle = whiteFilter[i];
            if (filterEle.m_strText.Length > 0)
                AddWord(filterEle.m_strText + nullStr, pWhiteRoot);     // white
        }

        FilterElement[] blackFilter = myTable.m_pBlackFilterData;
        int iBlackCount = blackFilter.Length;

        for (int i = 0; i < iBlackCount; i++)
        {
            FilterElement filterEle = blackFilter[i];
            if (filterEle.m_strText.Length > 0)
                AddWord(filterEle.m_strText + nullStr, pBlackRoot);     // black
        }

        FilterElement[] nameFilter = myTable.m_pNameFilterData;
        int iNameCount = nameFilter.Length;

        for (int i = 0; i < iNameCount; i++)
        {
            FilterElement filterEle = nameFilter[i];
            if (filterEle.m_strText.Length > 0)
                AddWord(filterEle.m_strText + nullStr, pNameRoot);     // name
        }


        // This runs after the tries are filled, so on the first Init iSkipCharacter is still 0 and
        // AddWord keeps dots and spaces as ordinary trie characters.
        InitLanguage();
    }

    /// <summary>
    /// Only the skip set is rebuilt here; the tries are left unchanged. Under the Korean locale
    /// both '.' and ' ' are ignored, and under any other locale only '.' is.
    /// </summary>
    public void InitLanguage()
    {
        if (localized.local == eLocal.KOREAN)
        {
            iSkipCharacter = 2;
            pSkipCharacters = new ushort[iSkipCharacter];
            string dotStr = ".";
            string blankStr = " ";
            pSkipCharacters[0] = dotStr[0];
            pSkipCharacters[1] = blankStr[0];
        }
        else
        {
            iSkipCharacter = 1;
            pSkipCharacters = new ushort[iSkipCharacter];
            string dotStr = ".";
            pSkipCharacters[0] = dotStr[0];
        }
    }

    bool IsSkipCharacter(ushort wChar)
    {
        for (int i = 0; i < iSkipCharacter; i++)
        {
            if (pSkipCharacters[i] == wChar)
                return true;
        }

        return false;
    }

    bool IsTerminateCharacter(ushort wChar)
    {
        for (int i = 0; i < 3; i++)
        {
            if (pTerminateChatacter[i] == wChar)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each word is stored lowercased, one node per character; duplicate or shared prefixes reuse
    /// existing nodes. For example, "Bad\0" builds the path b, a, d and marks the 'd' node. The
    /// method always returns true.
    /// </summary>
    private bool AddWord(string str, WordNode pRoot)
    {
        WordNode myParentNode = pRoot;
        for (int i = 0; i < str.Length; i++)
        {
            string offsetChar = str.Substring(i);
            if (IsTerminateCharacter(offsetChar[0]))
                break;

            if (IsSkipCharacter(offsetChar[0]))
                continue;

            // Both SearchString and SearchNameFilter lowercase before lookup, so matching ignores
            // case.
            ushort wChar = offsetChar.ToLower()[0];
            WordNode myChild;
            if (myParentNode.pNext == null)
                myParentNode.pNext = new WordNode[Max_Word_Value];
            myChild = myParentNode.pNext[wChar];
            if (myChild == null)
                myChild = new WordNode();
            myParentNode.pNext[wChar] = myChild;
            myParentNode = myChild;
        }
        myParentNode.bTerminate = true;

        return true;
    }

    /// <summary>
    /// Reads the text from slot 0 of the event, masks it, and writes the result back into the same
    /// slot; the bool result is discarded.
    /// </summary>
    void ReceiveStringCheck(CnEvent myEvent)
    {
        string str = (string)myEvent[0];
        CheckStringIgnoreBlank(ref str);
        myEvent[0] = str;
    }

    /// <summary>
    /// Returns true if anything was masked. The length of str never changes, because exactly pos
    /// characters are replaced by pos asterisks, so i stays valid after each replacement.
    /// </summary>
    public bool CheckStringIgnoreBlank(ref string str)
    {
        bool bCheck = false;
        for (int i = 0; i < str.Length; i++)
        {
            ushort wChar = str[i];
            if (IsSkipCharacter(wChar))
                continue;

            string offsetChar = str.Substring(i);
            int pos = 0;
            pos = SearchString(offsetChar);
            // pos counts skip characters inside the match. For example, "b.ad" checked against the
            // black word "bad" gives 4 (b, then '.', then a, then d), and all four characters
            // become "****". Scanning then continues at i+1, over the asterisks.
            if (0 < pos)
            {
                bCheck = true;
                string tempStr = "*";
                for (int k = 0; k < pos - 1; k++)
                {
                    tempStr += "*";
                }
                    
                string str1 = str.Substring(0, i);
                str1 += tempStr;
                string str2 = str.Substring(i + pos);

                string str3 = str1 + str2;
                str = str3;
            }
            else
            {
                // A negative pos is an allowed-word match, so this moves to its last character and
                // the loop's step lands just past it; zero just moves on by one.
                if (pos < 0)
                    i -= pos + 1;
                // This stops the loop once a jump past an allowed word reaches the end of the
                // string.
                if (str.Length <= i)
                    break;
            }
        }
        return bCheck;
    }

    /// <return> 양수면 black 워드리스트 search, 음수 white 워드리스트 search.
    /// 0이면 검출한게 없다.
    private int SearchString(string str)
    {
        // Black matches are returned as the longest one found, because the walk keeps going after
        // a match. A white match is returned as soon as it completes, but only once the black path
        // has died.
        WordNode myBlackNode = pBlackRoot;
        WordNode myWhiteNode = pWhiteRoot;

        int iBlackPos = 0;
        int iReturn = 0;

        int iWhitePos = 0;
        for (int i = 0; i < str.Length; i++)
        {
            string offsetChar = str.Substring(i);
            ushort searchValue = offsetChar[0];
            if (IsTerminateCharacter(searchValue))
                break;

            // A skip character advances both counters, even after that trie walk has already
            // ended.
            if (IsSkipCharacter(searchValue))
            {
                ++iBlackPos;
                ++iWhitePos;
                continue;
            }

            string offsetChar2 = offsetChar.ToLower();

            // Look-alike digits and symbols are folded to letters, so "4" and "@" both look up
            // 'a'. Replace runs over the whole remainder, but only its first character is used.
            offsetChar2 = offsetChar2.Replace("4", "a");
            offsetChar2 = offsetChar2.Replace("5", "s");
            offsetChar2 = offsetChar2.Replace("@", "a");
            offsetChar2 = offsetChar2.Replace("1", "i");
            offsetChar2 = offsetChar2.Replace("&", "a");
            offsetChar2 = offsetChar2.Replace("7", "t");
            offsetChar2 = offsetChar2.Replace("3", "e");




            searchValue = offsetChar2[0];

            if (myBlackNode != null)
            {
                ++iBlackPos;
                myBlackNode = myBlackNode.pNext == null ? null : myBlackNode.pNext[searchValue];
            }

            if (myWhiteNode != null)
            {
                ++iWhitePos;
                myWhiteNode = myWhiteNode.pNext == null ? null : myWhiteNode.pNext[searchValue];
            }

            if (myBlackNode != null)
            {
                // While the black path is still alive it takes precedence, and any white word
                // ending at the same point is ignored.
                if (myBlackNode.bTerminate == true || myBlackNode.pNext == null)
                {
                    iReturn = iBlackPos;
                }
            }
            else if (myWhiteNode != null)
            {
                // A black match recorded earlier is dropped while only the white path continues.
                // With black "ass" and white "assassin", the value 3 is recorded after "ass",
                // reset to 0 at the next 'a', and the result ends as -8. With the same lists,
                // "assume" keeps 3.
                iReturn = 0;
                if (myWhiteNode.bTerminate == true || myWhiteNode.pNext == null)
                {
                    iReturn = -iWhitePos;
                    break;
                }
            }
            else
            {
                // Both walks have ended, so the last recorded black length, or 0, is returned.
                break;
            }
        }
        return iReturn;
    }


    public bool NameCheck(string userName)
    {
        CnEvent myReqEvent = new CnEvent((int)GlobalManager.STATE.TABLEMANAGER, 0);
        // The request carries 9 in slot 0, and after SendEvent that slot holds the table object
        // that is read below.
        myReqEvent[0] = 9;

        // Any space rejects the name, including a leading or trailing space.
        if (userName.Split(' ').Length > 1)
            return false;

        NanoTableScript nanoTable = new NanoTableScript();
        CnEvent.SendEvent(myReqEvent);

        StringTableElement[] properName = ((NanoTableScript)myReqEvent[0]).m_pNanoStringData;
        int iTableSize = properName.Length;

        for (int i = 0; i < iTableSize; ++i)
        {
            // This is an exact, case-sensitive comparison with each table name.
            if (properName[i].m_strName.Equals(userName))
                return false;
        }

        for (int i = 0; i < userName.Length; i++)
        {
            ushort wChar = userName[i];

            if (IsSkipCharacter(wChar))
                continue;

            string offsetChar = userName.Substring(i);
            // Only black results reject; an allowed-word match neither rejects the name nor skips
            // ahead here.
            if (SearchString(offsetChar) > 0)
                return false;

            if (SearchNameFilter(offsetChar))
                return false;
        }
        return true;
    }

    // 이름 필터링 체크 부분
    private bool SearchNameFilter(string userName)
    {
        // Returns true to reject. Because NameCheck calls this from every non-skip start, every
        // character of the name is checked at some point by UniCodeChecker.
        WordNode myNode = pNameRoot;
        int iNamePos = 0;
        int iReturn = 0;

        for (int i = 0; i < userName.Length; i++)
        {
            string offsetChar = userName.Substring(i);
            ushort searchValue = offsetChar[0];
            if (IsTerminateCharacter(searchValue))
                break;

            if (IsSkipCharacter(searchValue))
            {
                ++iNamePos;
                continue;
            }

            string offsetChar2 = offsetChar.ToLower();

            if (!UniCodeChecker(offsetChar2[0]))
            {
                return true;
            }

            searchValue = offsetChar2[0];

            if (myNode != null)
            {
                ++iNamePos;
                myNode = myNode.pNext == null ? null : myNode.pNext[searchValue];
            }

            if (myNode == null)
            {
                // The name trie has no continuation, so no name word starts at this position.
                break;
            }

            if (myNode.bTerminate == true || myNode.pNext == null)
            {
                return true;
            }
        }
        return false;
    }

    // 유니코드 변환
    // ①, ②, ③, ④, ⑤, ⑥, ⑦, ⑧, ⑨, ⑩
    // ⑪, ⑫, ⑬, ⑭, ⑮
    // ⑴, ⑵, ⑶, ⑷, ⑸, ⑹, ⑺, ⑻, ⑼, ⑽
    // ⑾, ⑿, ⒀, ⒁, ⒂ 
    // ⒜, ⒝, ⒞, ⒟, ⒠, ⒡, ⒢, ⒣, ⒤, ⒥, ⒦, ⒧, ⒨, ⒩, ⒪, ⒫, ⒬, ⒭, ⒮, ⒯, ⒰, ⒱, ⒲, ⒳, ⒴, ⒵

    // ⓐ, ⓑ, ⓒ, ⓓ, ⓔ, ⓕ, ⓖ, ⓗ, ⓘ, ⓙ, ⓚ, ⓛ, ⓜ, ⓝ, ⓞ, ⓟ, ⓠ, ⓡ, ⓢ, ⓣ, ⓤ, ⓥ, ⓦ, ⓧ, ⓨ, ⓩ

    private string ChangeSpclChar(char ch)
    {
        // ①, ②, ③, ④, ⑤, ⑥, ⑦, ⑧, ⑨			
        if (ChangeUnicode(ref ch, '①', '⑨', '1'))
        {
            // ChangeUnicode shifts ch by the distance from the range start, so '③', two places
            // after '①', becomes '3'.
            return ch.ToString();
        }

        // ⑩
        if (ChangeUnicode(ref ch, '⑩', '⑩', '0'))
        {
            return "10";
        }

        // ⑪, ⑫, ⑬, ⑭, ⑮
        if (ChangeUnicode(ref ch, '⑪', '⑮', '1'))
        {
            // With begin '1', '⑪' becomes '1' and '⑮' becomes '5', giving "11" and "15".
            return "1" + ch.ToString();
        }

        // ⑴, ⑵, ⑶, ⑷, ⑸, ⑹, ⑺, ⑻, ⑼
        if (ChangeUnicode(ref ch, '⑴', '⑼', '1'))
        {
            return ch.ToString();
        }

        // ⑽
        if (ChangeUnicode(ref ch, '⑽', '⑽', '0'))
        {
            return "10";
        }

        // ⑾, ⑿, ⒀, ⒁, ⒂ 
        if (ChangeUnicode(ref ch, '⑾', '⒂', '1'))
        {
            return "1" + ch.ToString();
        }

        // ⒜, ⒝, ⒞, ⒟, ⒠, ⒡, ⒢, ⒣, ⒤, ⒥, ⒦, ⒧, ⒨, ⒩, ⒪, ⒫, ⒬, ⒭, ⒮, ⒯, ⒰, ⒱, ⒲, ⒳, ⒴, ⒵
        if (ChangeUnicode(ref ch, '⒜', '⒵', 'a'))
        {
            return ch.ToString();
        }

        // ⓐ, ⓑ, ⓒ, ⓓ, ⓔ, ⓕ, ⓖ, ⓗ, ⓘ, ⓙ, ⓚ, ⓛ, ⓜ, ⓝ, ⓞ, ⓟ, ⓠ, ⓡ, ⓢ, ⓣ, ⓤ, ⓥ, ⓦ, ⓧ, ⓨ, ⓩ		
        ChangeUnicode(ref ch, 'ⓐ', 'ⓩ', 'a');

        // If ch is not in the circled-letter range it is left unchanged, so any other character
        // comes back as itself.
        return ch.ToString();
    }

    /// <summary>
    /// The range test includes both ends. The shift works because each range listed above is
    /// consecutive in Unicode.
    /// </summary>
    private bool ChangeUnicode(ref char ch, char range1, char range2, char begin)
    {
        int enttChar = Convert.ToInt32(ch);

        if (range1 <= ch && range2 >= ch)
        {
            enttChar -= (Convert.ToInt32(range1) - Convert.ToInt32(begin));
            ch = Convert.ToChar(enttChar);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Allows ASCII letters and digits under any locale.
    /// </summary>
    private bool UniCodeChecker(char ch)
    {
        if ('A' <= ch && 'Z' >= ch || 'a' <= ch && 'z' >= ch || '0' <= ch && '9' >= ch)
        {
            return true;
        }
        else
        {
            // 한글 음절(가 ~ 힣)만 허용.
            return localized.local == eLocal.KOREAN && '가' <= ch && '힣' >= ch;
        }
    }
}
