using System.ServiceModel;

namespace MFPAdminInterface
{
    /// <summary>
    /// The MFP system controller's administration contract, served over BasicHttpBinding at
    /// http://&lt;ip&gt;:&lt;port&gt;/MFPAdmin. After LogOn every byte[] but UpdateKeyOperatorInfo's is
    /// encrypted with the AES key and IV that LogOn handed over.
    /// </summary>
    [ServiceContract]
    public interface IAdminService
    {
        /// <summary>
        /// The controller's RSA public key as RSAKeyValue XML.
        /// </summary>
        [OperationContract]
        string GetPublicKey();

        /// <summary>
        /// password, key and iv are each RSA-encrypted with the public key. True when adminName is
        /// an administrator whose stored hash matches the password.
        /// </summary>
        [OperationContract]
        bool LogOn(string adminName, byte[] password, byte[] key, byte[] iv);

        /// <summary>
        /// SaveSettings XML, encrypted.
        /// </summary>
        [OperationContract]
        byte[] GetSettings();

        [OperationContract]
        void UpdateAppSettings(byte[] settings);

        [OperationContract]
        void UpdatePreset(byte[] preset);

        [OperationContract]
        void DeletePreset(byte[] preset);

        /// <summary>
        /// KeyOperatorInformation XML, not encrypted.
        /// </summary>
        [OperationContract]
        void UpdateKeyOperatorInfo(byte[] keyOperatorInfo);

        [OperationContract]
        void UpdateUser(byte[] user);

        /// <summary>
        /// An encrypted user name.
        /// </summary>
        [OperationContract]
        void DeleteUser(byte[] userName);
    }
}
