/*
 * Wraps a Java object array: the constructor creates it in the current JVM with the given element
 * class and size, and setElement stores an object reference at a position.
 */
namespace BridgeToJava
{
    public partial class JavaArray
    {
        public unsafe JavaArray(_jclass* arrayType, int size)
        {
            _arrayType = arrayType;
            _size = size;
            _oArray = Module.newObjectArray(Module.currentJvm, arrayType, size);
        }

        public unsafe void setElement(_jobject* element, int pos)
        {
            Module.setObjectArrayElement(Module.currentJvm, _oArray, pos, element);
        }
    }
}
