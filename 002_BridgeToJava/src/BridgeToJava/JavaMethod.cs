using System;
using System.Runtime.InteropServices;

namespace BridgeToJava
{
    public partial class JavaMethod
    {
        /// <summary>
        /// A method of the class found by its name and JNI signature.
        /// </summary>
        public unsafe JavaMethod(_jclass* parent, string name, string signature)
        {
            _parent = parent;
            _mName = name;
            _signature = signature;
            IntPtr pName = Marshal.StringToHGlobalAnsi(name);
            IntPtr pSignature = Marshal.StringToHGlobalAnsi(signature);
            _methodId = Module.getMethodId(Module.currentJvm, parent, (sbyte*) pName, (sbyte*) pSignature);
            Marshal.FreeHGlobal(pName);
            Marshal.FreeHGlobal(pSignature);
        }

        /// <summary>
        /// A method of the class from its java.lang.reflect.Method.
        /// </summary>
        public unsafe JavaMethod(_jclass* parent, _jobject* method)
        {
            _parent = parent;
            _myMethod = method;
            _methodId = Module.fromReflectedMethod(Module.currentJvm, method);
            _mName = JavaClass.getStringAccessorValue(method, methodOf(method, "getName", "()Ljava/lang/String;"));
        }

        private static unsafe _jmethodID* methodOf(_jobject* @object, string name, string signature)
        {
            return new JavaMethod(Module.getObjectClass(Module.currentJvm, @object), name, signature).methodId;
        }

        /// <summary>
        /// The java.lang.reflect.Method, made on first use for a method found by name.
        /// </summary>
        private unsafe _jobject* reflectedMethod()
        {
            if (_myMethod == null)
                _myMethod = Module.toReflectedMethod(Module.currentJvm, _parent, _methodId);
            return _myMethod;
        }

        /// <summary>
        /// Reads the return type's class and name; void is the only type not returned as an object.
        /// </summary>
        private unsafe void getReturnType()
        {
            _jobject* method = reflectedMethod();
            _methClassRetType = Module.callObjectMethod(Module.currentJvm, method, methodOf(method, "getReturnType", "()Ljava/lang/Class;"));
            _retStrType = JavaClass.getStringAccessorValue(_methClassRetType, methodOf(_methClassRetType, "getName", "()Ljava/lang/String;"));
            _retType = (int) (_retStrType == "void" ? JavaClass.JAVA_JNI_TYPES.JNI_TYPE_VOID : JavaClass.JAVA_JNI_TYPES.JNI_TYPE_OBJECT);
        }

        /// <summary>
        /// Calls the method on instance with argc object arguments at argv; a void method gives null.
        /// </summary>
        private unsafe _jobject* internalCall(_jobject* instance, int argc, nint argv)
        {
            _jobject** args = (_jobject**) argv;
            _jobject* parm1 = argc > 0 ? args[0] : null;
            _jobject* parm2 = argc > 1 ? args[1] : null;
            getStringReturnType();
            if (_retType == (int) JavaClass.JAVA_JNI_TYPES.JNI_TYPE_VOID)
            {
                Module.callVoidMethod(Module.currentJvm, instance, _methodId, parm1, parm2);
                return null;
            }
            return Module.callObjectMethod(Module.currentJvm, instance, _methodId, parm1, parm2);
        }

        /// <summary>
        /// The Java method's own toString, such as "public int java.lang.String.length()".
        /// </summary>
        public unsafe override string ToString()
        {
            _jobject* method = reflectedMethod();
            return JavaClass.getStringAccessorValue(method, methodOf(method, "toString", "()Ljava/lang/String;"));
        }
    }
}
