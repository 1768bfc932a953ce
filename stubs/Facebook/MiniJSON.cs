// Stand-in for the MiniJSON copy in the Facebook SDK for Unity (Facebook.MiniJSON): only the members the game calls.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) => MiniJsonCodec.Deserialize(json);
    }
}
