/*
 * Holds one API failure as four strings: an error code, the API that failed, a raw message and a
 * message meant for display.
 */
using UnityEngine;

public class API_Error
{
	public API_Error()
    {

    }
	
    /// <summary>
    /// The arguments run code, API, message, display message, which is not the order of the
    /// properties below, so callers must pass the API name second.
    /// </summary>
    public API_Error(string set_error_code, string set_error_api, string set_error_message, string set_error_displayMessage)
    {
        error_code = set_error_code;
        error_api = set_error_api;
        error_message = set_error_message;
		error_displayMessage = set_error_displayMessage;
    }
	
    public string error_code { get; set; }
    public string error_message { get; set; }
	public string error_displayMessage { get; set; }
    public string error_api { get; set; }
}
