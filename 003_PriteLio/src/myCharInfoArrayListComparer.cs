/*
 * Orders boxed sCharacterInfo values by ascending iLevel for non-generic sorts; other objects fail
 * the cast.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class myCharInfoArrayListComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        sCharacterInfo myX = (sCharacterInfo)x;
        sCharacterInfo myY = (sCharacterInfo)y;
        return myX.iLevel.CompareTo(myY.iLevel);
    }
}
