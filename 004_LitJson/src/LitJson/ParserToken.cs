/*
 * Internal parser symbols numbered upward from UInt16.MaxValue + 1 (65536), so no symbol shares a
 * value with a 16-bit character code.
 */
namespace LitJson {

    internal enum ParserToken {
        None = System.UInt16.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon
    }

}
