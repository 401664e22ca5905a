// The network layer: the packet layouts the code fixes by size, and the records the
// login server's replies carry through the marshaller unchanged.
using System;
using System.Runtime.InteropServices;
using Xunit;

public class NetTests
{
    static T RoundTrip<T>(T value) where T : struct
    {
        IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
        try
        {
            Marshal.StructureToPtr(value, buffer, false);
            return (T)Marshal.PtrToStructure(buffer, typeof(T));
        }
        finally { Marshal.FreeHGlobal(buffer); }
    }

    [Fact]
    public void CharacterRepliesKeepTheSizesTheirDeclarationsFix()
    {
        // TrasferStruct.cs gives CHAR_INFO 296 and CHAR_CREATE_SUCC 108 bytes, which only hold with
        // sPCStyle, sPCStyle2 and sOnItem at 84, 3 and 14 bytes.
        Assert.Equal(84, Marshal.SizeOf(typeof(sPCStyle)));
        Assert.Equal(296, Marshal.SizeOf(typeof(sP_LS2CL_REP_CHAR_INFO)));
        Assert.Equal(108, Marshal.SizeOf(typeof(sP_LS2CL_REP_CHAR_CREATE_SUCC)));
    }

    [Fact]
    public void CharacterInfoCarriesNameLookAndEquipment()
    {
        var info = new sP_LS2CL_REP_CHAR_INFO
        {
            iSlot = 2,
            iLevel = 7,
            sPC_Style = new sPCStyle { iPC_UID = 1234567890123L, iNameCheck = 1, szFirstName = "Ann", szLastName = "Lee", iGender = 2, iHairColor = 0x112233, iClass = 3 },
            sPC_Style2 = new sPCStyle2 { iAppearanceFlag = 1 },
            aEquip = new sItemBase[12],
            aiDyeColors = new int[12],
        };
        info.aEquip[1].iID = 5;

        var back = RoundTrip(info);

        Assert.Equal(2, back.iSlot);
        Assert.Equal("Ann", back.sPC_Style.szFirstName);
        Assert.Equal("Lee", back.sPC_Style.szLastName);
        Assert.Equal(1234567890123L, back.sPC_Style.iPC_UID);
        Assert.Equal(0x112233, back.sPC_Style.iHairColor);
        Assert.Equal(3, back.sPC_Style.iClass);
        Assert.Equal(1, back.sPC_Style2.iAppearanceFlag);
        Assert.Equal(5, back.aEquip[1].iID);
    }

    [Fact]
    public void NamesLongerThanTheirFieldsAreCut()
    {
        // A first name has 9 UTF-16 units including the terminator, a last name 17.
        var style = RoundTrip(new sPCStyle { szFirstName = "Abcdefghijkl", szLastName = "Abcdefghijklmnopqrstu" });

        Assert.Equal("Abcdefgh", style.szFirstName);
        Assert.Equal("Abcdefghijklmnop", style.szLastName);
    }
}
