/*
 * Declares the option sets shared across the application: colour and monochrome modes, directory
 * service type, online update mode and location, paper groups, output file types, cloud services,
 * and print colour mode and purpose.
 */
namespace MelmeNex
{
    public enum  ColourMode
    {
	    Colour=0,
	    Greyscale = 1,
	    BlackAndWhite = 2,
        Auto = 3
    };
    public enum  DirecoryServicesType
    { 
	    AD = 0,
	    LDAP = 1
    }
    public enum ONLINEUPDATE
    {
        disabled = 0,
        defenderonly = 1,
        image = 2,
        local = 3
    }
    public enum  ONLINEUPDATE_LOCATION
    {
	    WEB_SERVER =0,
	    INTERNAL_SERVER =1
    }
    public enum PAPER_GROUP_REF
    {
	    AUTO_GROUP =0,
	    ISO=1,	
	    ANSI=2,
	    ARCH=3,
	    CUSTOM_GROUP=4,
        JIS_B=5
    }
    public enum MonoMode
    {
        /// <summary>
        /// With no explicit values, Threshold is 0 and Adaptive is 1.
        /// </summary>
        Threshold,
        Adaptive
    }

    public enum InternalFileType
    {
        /// <summary>
        /// Values run implicitly from PDF at 0 to MPDFEnc at 9.
        /// </summary>
        PDF,
        JPG,
        TIFF,
	    MPDF,
	    PDFA, 
	    DWF,
	    RAW_TIF,
	    MTIFF,
	    PDFEnc,
	    MPDFEnc
    };

    public enum CloudServiceName
    {
        /// <summary>
        /// Numbering starts at 1, so CSN_DROPBOX is 2 and CSN_BOX is 3.
        /// </summary>
        CSN_ANY = 1,
        CSN_DROPBOX,
        CSN_BOX
    }

    public enum IVEC_PRINT_COLOUR_MODE
    {
        IVEC_CM_AUTO = 0,
        IVEC_CM_MONOCHROME = 1,
        IVEC_CM_COLOUR = 2,
    };

    public enum IVEC_PRINT_PURPOSE
    {
        IVEC_PP_AUTO = 0,
        IVEC_PP_PHOTO = 1,
        IVEC_PP_CAD = 2,
        IVEC_PP_FLUORESCENCE = 3,
    };

}
