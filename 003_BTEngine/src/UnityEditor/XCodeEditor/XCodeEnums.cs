/*
 * Xcode project enums: the root a file path is relative to, and system capabilities such as Apple
 * Pay, push and Game Center.
 */
namespace UnityEditor.XCodeEditor
{
	public enum TreeEnum{
		ABSOLUTE = 0,
		GROUP = 1,
		BUILT_PRODUCTS_DIR = 2,
		DEVELOPER_DIR = 3,
		SDKROOT = 4,
		SOURCE_ROOT = 5,
	}

	public enum XCProjectSystemCapabilitiesType{
		XCProjectSystemCapabilitiesTypeApplePay = 0,
		XCProjectSystemCapabilitiesTypeApplePush = 1,
		XCProjectSystemCapabilitiesTypeAppleiCloud = 2,
		XCProjectSystemCapabilitiesTypeInAppPurchase = 3,
		XCProjectSystemCapabilitiesTypeGameCenter = 4,
	}
}
