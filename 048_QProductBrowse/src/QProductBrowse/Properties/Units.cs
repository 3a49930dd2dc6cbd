namespace QProductBrowse.Properties
{
    /// <summary>
    /// The unit labels of the product browser.
    /// </summary>
    public static class Units
    {
        public static string Units_Millimeter_Short => "mm";
        public static string Units_LpA_Short => "dB(A)";
    }
}
