using LitJson;

namespace WeltaVex
{
    public static class JsonHelper
    {
        public static T ToObjects<T>(string json)
        {
            // Malformed text throws LitJson's exception; no default is given.
            return JsonMapper.ToObject<T>(json);
        }
    }
}
