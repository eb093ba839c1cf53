namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// The kind of number an SPNumEdit accepts. The later names are the ones the question screens
    /// use and stand for the kind of the same meaning.
    /// </summary>
    public enum eSPNumEditType
    {
        Currency,
        Decimal,
        Single,
        Double,
        SmallInteger,
        Integer,
        LargeInteger,
        /// <summary>Whole number, sign allowed.</summary>
        NegativeInteger = Integer,
        /// <summary>Whole number (no decimal point).</summary>
        Dec = LargeInteger,
        /// <summary>Number with a decimal point.</summary>
        DecComma = Decimal,
        /// <summary>Any number.</summary>
        Numeric = Decimal,
        /// <summary>Any number, or nothing.</summary>
        TextBoxAllowEmpty = Decimal,
    }
}
