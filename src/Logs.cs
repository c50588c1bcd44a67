using BepInEx.Logging;
using SNetwork;

namespace APEX_Prisoners
{
    /// <summary>
    /// One static logger is registered with BepInEx under the plugin name, the first time this
    /// class is used.
    /// </summary>
    static class Logs
    {
        public static bool canChat = false;

        static readonly ManualLogSource _logger;

        /// <summary>
        /// ユニークなロガーを生成する
        /// </summary>
        static Logs()
        {
            // This gates debugChat. Nothing in this plug-in sets it true, so debugChat posts nothing
            // unless something else turns it on.
            canChat = false;
            _logger = new ManualLogSource("Localia.APEX_Prisoners");
            BepInEx.Logging.Logger.Sources.Add(_logger);
        }

        /// <summary>
        /// オブジェクトを文字列化する
        /// </summary>
        /// <param name="msg">対象のオブジェクト</param>
        /// <returns>文字列化されたオブジェクト</returns>
        static private string Format(object msg) => msg.ToString();


        /// <summary>
        /// Posts only to the local player's chat, and only while canChat is true. Every debugChat
        /// call in the patches goes through this check.
        /// </summary>
        public static void debugChat(string data)
        {
            if (canChat)
            {
                PlayerChatManager.PostChatMessageLocaly(SNet.LocalPlayer, data, null);
            }
        }

        /// <summary>
        /// ログにオブジェクトを文字列化して表示する
        /// </summary>
        /// <param name="data">表示したいオブジェクト</param>
        public static void Info(object data) => _logger.LogMessage(Format(data));

        /// <summary>
        /// ログにオブジェクトを文字列化して表示する
        /// </summary>
        /// <param name="data">表示したいオブジェクト</param>
        public static void Verbose(object data) => _logger.LogDebug(Format(data));

        /// <summary>
        /// ログにオブジェクトを文字列化して表示する
        /// </summary>
        /// <param name="data">表示したいオブジェクト</param>
        public static void Debug(object data) => _logger.LogDebug(Format(data));

        /// <summary>
        /// ログにオブジェクトを文字列化して表示する
        /// </summary>
        /// <param name="data">表示したいオブジェクト</param>
        public static void Error(object data) => _logger.LogError(Format(data));
    }
}
