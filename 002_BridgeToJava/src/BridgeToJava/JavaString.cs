/*
 * Converts between .NET and Java strings. The constructor uses the String class cached by
 * initStringCache, so that cache must be filled once the bridge can load classes and before any
 * JavaString is made.
 */
namespace BridgeToJava
{
    public partial class JavaString
    {
        public unsafe JavaString(string nstr) : base(_stringClass, "java.lang.String")
        {
            _nInstance = nstr;
            _jInstance = toJavaString(nstr);
        }

        internal static unsafe void initStringCache(JavaBridge bridge)
        {
            _stringClass = bridge.loadClass("java.lang.String").javaClass;
            _M_getBytes = new JavaMethod(_stringClass, "getBytes", "()[B");
            _M_newFromBytes = new JavaMethod(_stringClass, "<init>", "([B)V");
        }
    }
}
