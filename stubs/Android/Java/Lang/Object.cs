// Stand-in for Java.Lang.Object (Mono.Android): the base of classes that Java can call back.
// Off a device there is no Java side, so it holds nothing.
namespace Java.Lang
{
    public class Object
    {
    }
}
