#region Header
/**
 * ParserToken.cs
 *   Internal representation of the tokens used by the parser when dealing
 *   with the shift-reduce algorithm.
 **/
#endregion


namespace LitJson
{
    internal enum ParserToken
    {
        /// <summary>
        /// Starts after the char range so these symbols never overlap a real input character code.
        /// </summary>
        None = System.Char.MaxValue + 1,

        // Lexer token symbols
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,

        // Parser token symbols
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of input symbol
        End,

        // The empty rule gets an empty rule symbol
        Epsilon
    }
}
