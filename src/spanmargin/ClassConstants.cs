namespace spanmargin
{
    // Constants of the span margin import: the range of instrument types that derivative contract ids begin with,
    // the MVM product type and the date formats handed to TO_DATE.
    internal static class ClassConstants
    {
        public const string InstrumentTypeOption = "FUTIDX";
        public const string InstrumentTypeFuture = "OPTSTK";
        public const string upcmargin = "MVM";
        public const string DateFormat = "dd/MM/yyyy";
        public const string DateFormatForDateFunction = "DD/MM/YYYY";
        public const string spanexchmarginSource = "spanmargin.exchangemargin.ImportMvmmargin";
    }
}
