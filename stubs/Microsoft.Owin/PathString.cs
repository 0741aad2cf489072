// Stand-in for Microsoft.Owin.PathString (package Microsoft.Owin): an application path such as "/Account/Login".
namespace Microsoft.Owin
{
    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
