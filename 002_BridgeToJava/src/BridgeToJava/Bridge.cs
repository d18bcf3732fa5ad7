using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

namespace BridgeToJava
{
    /// <summary>
    /// Descendant of System exception to report all exception problems of the java bridges.
    /// </summary>
    public class JavaBridgeException : ApplicationException
    {
        string _errMsg;

        public string errMsg
        {
            get { return _errMsg;}
        }

        public JavaBridgeException(string errMsg) : base(errMsg)
        {
            _errMsg = errMsg;
        }
    }



    /// <summary>
    /// A Java method.
    /// </summary>
    public partial class JavaMethod
    {
        private string _mName;   // method name
        private unsafe _jclass* _parent;    // parent class
        private unsafe _jobject* _myMethod;    // java.lang.reflect.Method
        private string _signature;
        private unsafe _jmethodID* _methodId;
        private unsafe _jobject* _methClassRetType;   // class of return type  
        private int _retType;
        private string _retStrType;

        public unsafe _jmethodID* methodId
        {
            get { return (_methodId); }
        }
        public string mName
        {
            get { return (_mName); }
        }

 
        /// <summary>
        /// Return the type of the return parameter of the method.
        /// </summary>
        /// <returns>A string</returns>
        public string getStringReturnType()
        {
            // The type is looked up on the first call and kept.
            if (_retStrType == null)
                getReturnType();
            return (_retStrType);
        }




        /// <summary>
        /// Call a method which have no parameter.
        /// </summary>
        /// <param name="instance">the instance of the method's class</param>
        public unsafe _jobject* call(_jobject* instance)    // the instance of the class
        {
            return internalCall(instance, 0, 0);
        }
    };    // class JavaMethod



    /// <summary>
    /// A Java Class
    /// </summary>
    public class JavaClass
    {
        // Enum  enumerates the JAVA JNI types
        public enum JAVA_JNI_TYPES
        {
          /* JAVA JNI TYPES */
            JNI_TYPE_DOUBLE = 10,
            JNI_TYPE_FLOAT = 9,
            JNI_TYPE_LONG = 8,
            JNI_TYPE_INT = 7,
            JNI_TYPE_SHORT = 6,
            JNI_TYPE_CHAR = 5,
            JNI_TYPE_BYTE = 4,
            JNI_TYPE_BOOLEAN = 3,
            JNI_TYPE_OBJECT = 2,
            JNI_TYPE_VOID = 1,
            JNI_TYPE_UNDEFINED = 0
        }
 

        private static unsafe _jclass* _javaClass;
        private static JavaMethod _M_getDeclaredMethods;
        private string _name;        // full name of the class
        private unsafe _jclass* _myClass;
        private static unsafe _jclass* _SwingDotNetLauncher;
        private static JavaMethod _launcherStartup;

        /// <summary>
        /// Build a JavaClass from a java class and its name.
        /// </summary>
        /// <param name="myClass"></param>
        /// <param name="name">name of the class in java syntax</param>
        public unsafe JavaClass(_jclass* myClass, string name)
        {
            _name = name;
            _myClass = myClass;
         }

        internal static unsafe void initClassCache(JavaBridge bridge)
        {
            _javaClass = bridge.loadClass("java.lang.Class").javaClass;
            _M_toString = new JavaMethod(_javaClass, "toString", "()Ljava/lang/String;");
            _M_getDeclaredMethods = new JavaMethod(_javaClass, "getDeclaredMethods", "()[Ljava/lang/reflect/Method;");
        }

        /// <summary>
        /// The methods that the class itself declares, through java.lang.Class.getDeclaredMethods.
        /// </summary>
        public unsafe ArrayList introspectMethods()
        {
            ArrayList methods = new ArrayList();
            _jobject* array = Module.callObjectMethod(Module.currentJvm, (_jobject*) _myClass, _M_getDeclaredMethods.methodId);
            int count = Module.getArrayLength(Module.currentJvm, array);
            for (int i = 0; i < count; i++)
                methods.Add(new JavaMethod(_myClass, Module.getObjectArrayElement(Module.currentJvm, array, i)));
            return methods;
        }

        /// <summary>
        /// A new instance made by the class's no-argument constructor.
        /// </summary>
        public unsafe _jobject* instanciateBean()
        {
            JavaMethod constructor = new JavaMethod(_myClass, "<init>", "()V");
            return Module.newObject(Module.currentJvm, _myClass, constructor.methodId, null);
        }

        /// <summary>
        /// A core static method for all methods who returns a String to the Java programmer
        /// </summary>
        public static unsafe string getStringAccessorValue(_jobject* @object, _jmethodID* methodId)
        {
            // The null fourth argument is passed as the method's single object argument.
            _jobject* newJavaString = Module.callObjectMethod(Module.currentJvm, @object, methodId, null);   
            return JavaString.toNetString((_jstring *)newJavaString);
        }




        /// <summary>
        /// public access from everywhere
        /// </summary>
        /// <returns></returns>
        public unsafe _jclass* javaClass
        {
            get { return (_myClass); }
        }




        /// <summary>
        /// Convert a class name to the java syntax (dots become slashes).
        /// </summary>
        /// <param name="name"></param>
        public static string nameToJava(string name)
        {
            StringBuilder str = new StringBuilder(name);  // will contain the name of the class
            str.Replace('.', '/');
            return str.ToString();
        }

        protected static JavaMethod _M_toString;

        /// <summary>
        /// ToString() method to return the string representation of a JavaClass
        /// </summary>
        /// <returns></returns>
        public unsafe override string ToString()
        {
            return JavaClass.getStringAccessorValue((_jobject *) _myClass, _M_toString.methodId);
        }
    }  // class JavaClass



    /// <summary>
    /// Static functions for the java String.
    /// </summary>
    public partial class JavaString : JavaClass
    {
        private static unsafe _jclass* _stringClass;
        private static JavaMethod _M_getBytes;
        private static JavaMethod _M_newFromBytes;
        private unsafe _jstring* _jInstance;
        private string _nInstance;

        public static unsafe _jclass* STRING_CLASS
        {
            get { return (_stringClass); }
        }

        /// <summary>
        /// build a .NET string from a Java String.
        /// </summary>
        /// <param name="jstr">a java String object</param>
        /// <returns>a .NET string object</returns>
        public static unsafe string toNetString(_jstring* jstr)
        {
            sbyte* szChars;
            int count;
            VirtualJavaMachine *psMachine;
            _jbyteArray *jInstance = null;
            string returnValue = null;

            psMachine = Module.currentJvm;
            // Takes the string's bytes through the cached getBytes method, so the text follows
            // that method's encoding.
            jInstance = (_jbyteArray*)(Module.callObjectMethod(psMachine, (_jobject *) jstr, _M_getBytes.methodId, null));            
            count = Module.getArrayLength(psMachine, (_jobject *) jInstance);
            // One extra byte holds the terminator added below; an empty Java string gives a
            // one-byte buffer holding just the terminator.
            szChars = (sbyte *) Module.malloc((uint)count + 1);
            Module.getByteArrayRegion(psMachine, jInstance, 0, count, szChars);
            
            szChars[count] = (sbyte) 0;
            // The String(sbyte*) constructor decodes the bytes with the system's default code
            // page, and it must run before free releases the buffer.
            returnValue = new String(szChars);
            Module.free(szChars);
            return returnValue;
        }

        /// <summary>
        /// build a JAVA String from a .NET one.
        /// </summary>
        /// <param name="nstr">a .NET string.</param>
        /// <returns>a JAVA String.</returns>
        public static unsafe _jstring* toJavaString(string nstr)
        {
           // The bytes follow the default code page, as toNetString reads them back.
           IntPtr szChars = Marshal.StringToHGlobalAnsi(nstr);
           int count = (int) Module.strlen((sbyte*) szChars);
           _jbyteArray* bytes = Module.newByteArray(Module.currentJvm, count);
           Module.setByteArrayRegion(Module.currentJvm, bytes, 0, count, (sbyte*) szChars);
           Marshal.FreeHGlobal(szChars);
           return (_jstring*) Module.newObject(Module.currentJvm, _stringClass, _M_newFromBytes.methodId, (sbyte*) &bytes);
        }
    }   // JavaString

    /// <summary>
    /// Java Array.
    /// </summary>
    public partial class JavaArray
    {
        private unsafe _jclass* _arrayType;
        private unsafe _jobjectArray* _oArray;
        private int _size;

        public unsafe _jobjectArray* array
        {
          get { return _oArray; }
        }


        /// <summary>
        /// Build a Java String array from a .NET string array.
        /// </summary>
        /// <param name="args">the .NET string array</param>
        /// <returns>a Java String array</returns>
        public static unsafe JavaArray buildStringArray(int argc, string[] args)
        {
            JavaArray newJavaArray = null;
            
            // With no arguments the array is empty.
            if (argc == 0)
            {
                newJavaArray = new JavaArray(JavaString.STRING_CLASS, 0);
            }
            else
            {
                newJavaArray = new JavaArray(JavaString.STRING_CLASS, argc);
                // copy the strings to the java array
                for (int i = 0; i < argc; i++)
                {
                    // argc decides how many strings are copied, so args must hold at least argc
                    // entries or indexing throws.
                    _jstring* newString = JavaString.toJavaString(args[i]);
                    newJavaArray.setElement((_jobject*)newString, i); 
                }
            }
            return (newJavaArray);
        }
    }   // JavaArray



    /// <summary>
    /// Measure elapsed time for operations.
    /// </summary>
    public class JavaTimer
    {
        private int _started;
        private int _elapsed;

        public void start()
        {
            DateTime d = DateTime.Now;
            // Casting to int wraps the large millisecond value, but the difference in stop stays
            // right over short spans.
            _started = (int)(d.Ticks / TimeSpan.TicksPerMillisecond);
        }
        

        public void stop()
        {
            DateTime d = DateTime.Now;
            // elapsedMilli is only meaningful after start then stop; it reads 0 before stop is
            // called.
            _elapsed = (int) (d.Ticks / TimeSpan.TicksPerMillisecond) - _started;
        }
        

        public int elapsedMilli
        {
            get { return (_elapsed); }
        }
    };  // JavaTimer



    /// <summary>
    /// Base class for the bridge.
    /// </summary>
    public class JavaBridge
    {
        private unsafe VirtualJavaMachine* _pJvm;

        public unsafe JavaBridge()
        {
            _pJvm = null; 
        }

        /// <summary>
        /// Starts the JVM from its library, with the class path when one is given. A failure throws
        /// JavaBridgeException with the reason.
        /// </summary>
        public unsafe void init(string jvmPath, string classPath)
        {
            IntPtr pPath = Marshal.StringToHGlobalAnsi(jvmPath);
            IntPtr pClassPath = Marshal.StringToHGlobalAnsi(classPath);
            _pJvm = (VirtualJavaMachine*) Module.JVMcreate((sbyte*) pPath, (sbyte*) pClassPath);
            Marshal.FreeHGlobal(pPath);
            Marshal.FreeHGlobal(pClassPath);
            if (Module.JVMsucceeded(_pJvm) == 0)
            {
                string reason = new string(Module.JVMgetErrorMessage(_pJvm));
                Module.JVMterminate(_pJvm);
                _pJvm = null;
                throw new JavaBridgeException(reason);
            }
            Module.currentJvm = _pJvm;
            JavaClass.initClassCache(this);
            JavaString.initStringCache(this);
            JavaObject.initObjectCache(this);
        }

        /// <summary>
        /// Loads a class by its name in java syntax; an unknown class gives null.
        /// </summary>
        public unsafe JavaClass loadClass(string name)
        {
            IntPtr pName = Marshal.StringToHGlobalAnsi(name);
            _jclass* myClass = Module.findClass(Module.currentJvm, (sbyte*) pName);
            Marshal.FreeHGlobal(pName);
            if (myClass == null)
            {
                Module.exceptionClear(Module.currentJvm);
                return null;
            }
            return new JavaClass(myClass, name);
        }

        public void CreateDynamicAssembly(AppDomain domain)
        {
            System.Reflection.AssemblyName assemP = null;
            AssemblyBuilder newAssembly = null;
            ModuleBuilder newModule = null;
            TypeBuilder myType = null;

            assemP = new AssemblyName();
            assemP.Name = "DynAssembly";

            // Save access gives an assembly that can be written to disk but not run in this
            // domain.
            newAssembly = domain.DefineDynamicAssembly(assemP, AssemblyBuilderAccess.Save);
            newModule = newAssembly.DefineDynamicModule("DynModule", "DynModule.mod");
            myType = newModule.DefineType("MyType", TypeAttributes.Public);
        }
    };


    /// <summary>
    /// Representation of a java instance.
    /// </summary>
    public class JavaObject
    {
        private static unsafe _jclass* _javaObject;
        private static JavaMethod _M_toString;

        private JavaClass _parent;            // parent class
        private unsafe _jobject* _myInstance;    // java instance 

        internal static unsafe void initObjectCache(JavaBridge bridge)
        {
            _javaObject = bridge.loadClass("java.lang.Object").javaClass;
            _M_toString = new JavaMethod(_javaObject, "toString", "()Ljava/lang/String;");
        }


        /// <summary>
        /// To construct a JavaObject you need a valid parent (java class).
        /// </summary>
        /// <param name="parent"></param>
        public unsafe JavaObject(JavaClass parent)
        {
            _parent = parent;
            // The Java instance is made as soon as the wrapper is built, so a JavaObject always
            // holds the instance from its parent's instanciateBean.
            _myInstance = _parent.instanciateBean();
        }

        
       /// <summary>
       /// Public access to the java instance.
       /// </summary>
       /// <returns>The java instance</returns>
        public unsafe _jobject* getJavaInstance()
        {
            return(_myInstance);
        }


        public JavaClass parent
        {
            get { return (_parent);}
        }

        /// <summary>
        /// A ToString() method to return the string representation of a JavaObject
        /// </summary>
        /// <returns></returns>
        public unsafe override string ToString()
        {
            return JavaClass.getStringAccessorValue(_myInstance, _M_toString.methodId);
        }
    }  // class JavaObject

}
