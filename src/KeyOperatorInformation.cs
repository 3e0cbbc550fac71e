namespace MelmeNex
{
    /// <summary>
    /// Who looks after the system and where it stands.
    /// </summary>
    public class KeyOperatorInformation
    {
        public string keyOperatorName = "";
        public string phoneNumber = "";
        public string email = "";
        public string systemIdentifierStr = "";
        public string systemLocation = "";
    }
}
