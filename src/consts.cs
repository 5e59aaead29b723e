using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// None is the first value, so a zone type left unset is None.
/// </summary>
public enum ADCVideoZoneType { None, Interstitial, V4VC }


/// A license response indicates whether your application is
/// currently licensed for the user. It can also return a retry-later
/// message or a "error" message. These values correspond to those returned
/// by the Google service (see ILicensingService.aidl).
public enum AN_LicenseRequestResult
{  
	/// <summary>
	/// Members take the default order from 0, so any code that stores or compares them as numbers
	/// relies on this order.
	/// </summary>
	RESULT_LICENSED,          
	RESULT_RETRY,         
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,          
	ERROR_NOT_MARKET_MANAGED,         
	ERROR_UNKNOWN
}




/// <summary>
/// Thumbnail is 0 and FullSizePhoto is 1.
/// </summary>
public enum AN_CameraCaptureType 
{
	Thumbnail,
	FullSizePhoto
}
