/*
 * Holds an OAuth token response read from its snake_case JSON fields, plus a TokenExpiry time kept
 * alongside them.
 */
using System;



using Newtonsoft.Json;



namespace JW_Scheduler.Models

{
	public class GooglePlusAccessToken

	{

		#region Properties



		[JsonProperty(PropertyName = "access_token")]

		public string AccessToken { get; set; }



		[JsonProperty(PropertyName = "token_type")]

		public string TokenType { get; set; }



		/// <summary>
		/// In an OAuth 2.0 token response, expires_in counts seconds.
		/// </summary>
		[JsonProperty(PropertyName = "expires_in")]

		public int ExpiresIn { get; set; }



		[JsonProperty(PropertyName = "refresh_token")]

		public string RefreshToken { get; set; }



		public DateTime TokenExpiry { get; set; }

		#endregion

		public GooglePlusAccessToken()

		{

		}

	}

}
