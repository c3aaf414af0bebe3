/*
 * Carries the outcome of a purchase as an integer code, plus the cost spent, a transaction ID and
 * a receipt. Success means code 0. The constants group codes into families a thousand wide, which
 * AreSameResultFamily compares. GetResultCodeName maps a code back to the name of its constant by
 * reflection.
 */
using System;
using System.Reflection;

namespace Bellanor.Core.Store {
	public struct KoPurchaseResult {
		public int resultCode;
		public Cost currencySpent;
		public string transactionID;
		public string receipt;

		public bool isSuccessful { get { return this.resultCode == PurchaseResultConstants.RESULT_SUCCESSFUL; } }
	}
	
	public static class PurchaseResultConstants {
		/// <summary>
		/// Filled on the first call to GetResultCodeName and reused after that. GetFields() returns
		/// only public fields, so this private field is not among them.
		/// </summary>
		private static FieldInfo[] fields;

		/* 0 - 999 */
		public const int RESULT_SUCCESSFUL						= 0;

		/* 1000 - 1999 */ // Pre-Purchase Failures
		public const int RESULT_PREPURCHASE_FAILED				= 1000;
		public const int RESULT_NOT_ENOUGH_CURRENCY				= 1001;
		public const int RESULT_PURCHASE_IN_PROGRESS			= 1002;
		public const int RESULT_UNKNOWN_PURCHASE_ITEM			= 1003;
		public const int RESULT_UNKNOWN_REWARD_BEHAVIOUR		= 1004;
		
		/* 1100 - 1199 */ // Live Ops System Connection Failures
		public const int RESULT_STORE_NOT_CONNECTED				= 1101;
		public const int RESULT_PLAYFAB_NOT_CONNECTED			= 1102;
		public const int RESULT_SERVER_DENIED					= 1103;
		public const int RESULT_AD_NOT_AVAILABLE				= 1104;

		/* 2000 - 2999 */ // IAP Failures / Results
		public const int RESULT_IAP_FAILED						= 2000;
		public const int RESULT_IAP_NOT_INITIALIZED				= 2001;
		public const int RESULT_IAP_TIMEDOUT					= 2002;
		public const int RESULT_IAP_PURCHASE_PENDING			= 2003;
		public const int RESULT_IAP_PRODUCT_UNAVAILABLE			= 2004;
		public const int RESULT_USER_CANCELLED_PURCHASE			= 2005;
		public const int RESULT_IAP_PAYMENT_DECLINED			= 2006;
		public const int RESULT_IAP_DUPLICATE_TRANSACTION		= 2007;

		/* 3000 - 3999 */ // Post-Purchase Failures
		public const int RESULT_POSTPURCHASE_FAILED				= 3000;
		public const int RESULT_RECIEPT_INVALID					= 3001;
		public const int RESULT_PLAYFAB_POST_FAILED				= 3002;
		public const int RESULT_AD_FAILED						= 3003;

		public static string GetResultCodeName (int resultCode) {
			// Returned for any code with no constant, such as 1005 or 1100.
			string name = "RESULT_UNKNOWN";
			
			if (fields == null) {
				fields = typeof(PurchaseResultConstants).GetFields();
			}
			
			for (int i = 0; i < fields.Length; ++i) {
				FieldInfo fieldInfo = fields[i];
				// GetValue(null) boxes the constant, and Equals compares it with resultCode by
				// value. The codes are distinct, so at most one name matches.
				if ((object)fieldInfo != null && fieldInfo.GetValue(null).Equals(resultCode)) {
					name = fieldInfo.Name;
					break;
				}
			}
			
			return name;
		}

		// NOTE: this function currently compares result families (e.g., Pre-Purchase Failures == Pre-Purchase Failures)
		public static bool AreSameResultFamily (int lhs, int rhs) {
			// Integer division by 1000 gives the family. For example, 1001 and 1104 both give 1
			// and match, while 0 gives 0 and 2005 gives 2.
			return (lhs / RESULT_PREPURCHASE_FAILED == rhs / RESULT_PREPURCHASE_FAILED);
		}
	}
}
