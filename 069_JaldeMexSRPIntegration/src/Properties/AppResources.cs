/*
 * Each getter returns a fixed English string written in code rather than looked up from a resource
 * file. The wording is therefore the same for every culture and cannot go missing at run time. A
 * change of text means a change here and a rebuild.
 */
namespace JaldeMex.SRP.Integration
{
    /// <summary>
    /// Texts shown to the user by the sign-in and storage code.
    /// </summary>
    internal static class AppResources
    {
        internal static string Ex_Msg_Unable_To_Connect
        {
            get { return "Unable to connect to the internet. Check your connection and try again."; }
        }

        internal static string Ex_Msg_Unable_To_Authenticate
        {
            get { return "Unable to authenticate the user."; }
        }

        internal static string Ex_Msg_Unable_To_Get_Token
        {
            get { return "Unable to get the sign-in token."; }
        }

        internal static string Ex_Msg_Storage
        {
            get { return "Unable to open the isolated storage."; }
        }

        internal static string Ex_Msg_Storage_Not_Enough
        {
            get { return "Not enough space in the isolated storage."; }
        }

        internal static string Lbl_Window_Title
        {
            get { return "Sign in"; }
        }
    }
}
