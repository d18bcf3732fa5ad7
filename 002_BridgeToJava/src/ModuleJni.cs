/*
 * Binds the bridge to a JVM that is loaded at run time. JVMcreate allocates a machine block, and
 * initVirtualJavaMachine opens the library with dlopen, finds JNI_CreateJavaVM with dlsym and
 * calls it. That call leaves the library handle, the environment pointer and the machine pointer
 * inside the block. Every later wrapper reads the environment from the block, or takes it as env,
 * and calls an entry of its function table at a fixed index through an unmanaged function pointer.
 * Failures are recorded in the block through setError rather than thrown. A JNI environment
 * belongs to the thread that created it, which is why the tests send every call through one
 * thread.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module
{
    /// <summary>
    /// The machine that JavaBridge.init created; every wrapper call of the bridge goes through it.
    /// </summary>
    public static unsafe VirtualJavaMachine* currentJvm;

    [DllImport("libc")]
    public static unsafe extern int snprintf(sbyte* buffer, nuint size, sbyte* format, sbyte* p0);

    /// <summary>
    /// The handle stays open for the life of the machine; no dlclose is made here.
    /// </summary>
    [DllImport("libc")]
    private static unsafe extern HINSTANCE__* dlopen(sbyte* file, int mode);

    /// <summary>
    /// The name is marshalled as an ANSI string, which matches the plain C symbol names looked up.
    /// </summary>
    [DllImport("libc")]
    private static unsafe extern void* dlsym(HINSTANCE__* handle, string name);

    /// <summary>
    /// The text describes the last failed dl call, so it is read right after the failure, before
    /// any other dl call can replace it.
    /// </summary>
    [DllImport("libc")]
    private static unsafe extern sbyte* dlerror();

    /// <summary>
    /// Loads the JVM library and creates the virtual machine, with the class path when one is
    /// given. The returned block reports a failure through JVMsucceeded and JVMgetErrorMessage.
    /// </summary>
    public static unsafe void* JVMcreate(sbyte* jvmPath, sbyte* classPath)
    {
      // The allocation is not zeroed here; initVirtualJavaMachine clears the whole block before
      // using it.
      VirtualJavaMachine* jvm = (VirtualJavaMachine*) Module.@new((uint) sizeof(VirtualJavaMachine));
      return Module.initVirtualJavaMachine(jvm, jvmPath, classPath);
    }

    /// <summary>
    /// Always returns the same block it was given, so the caller checks JVMsucceeded instead of a
    /// null return. On success the block holds the library handle in its first field, the
    /// environment at offset 196 and the machine at offset 204.
    /// </summary>
    [SpecialName]
    public static unsafe VirtualJavaMachine* initVirtualJavaMachine(VirtualJavaMachine*self, sbyte*jvmPath, sbyte*classPath)
    {
      // Zeroing first means every field, including the error state, starts empty, whichever step
      // fails.
      Module.memset((void*) self, 0, (uint) sizeof(VirtualJavaMachine));
      // RTLD_NOW: a library that can't be linked fails here rather than at the first call.
      HINSTANCE__* library = dlopen(jvmPath, 2);
      if (library == null)
      {
        Module.setError(self, "Unable to load the JVM library: %s", new string(dlerror()));
        return self;
      }
      *(HINSTANCE__**) self = library;
      // The symbol is looked up only after the handle is stored, so a failure here still leaves
      // the open library recorded in the block.
      void* create = dlsym(library, "JNI_CreateJavaVM");
      if (create == null)
      {
        Module.setError(self, "JNI_CreateJavaVM not found: %s", new string(dlerror()));
        return self;
      }

      // JavaVMOption { optionString, extraInfo } and JavaVMInitArgs { version, nOptions, options,
      // ignoreUnrecognized }.
      IntPtr option = Marshal.StringToHGlobalAnsi(classPath == null ? null : "-Djava.class.path=" + new string(classPath));
      // One option, with a null extraInfo. With no class path the string pointer is zero, but
      // nOptions is then 0, so the slot is never read.
      nint* options = stackalloc nint[2] { (nint) option, 0 };
      // The first nint holds two ints, the version and then nOptions, which are written just
      // below. The third slot stays zero, so unrecognized options are not ignored.
      nint* args = stackalloc nint[3] { 0, (nint) options, 0 };
      *(int*) args = 0x00010008;
      *((int*) args + 1) = classPath == null ? 0 : 1;
      // JNI_CreateJavaVM writes the machine pointer at offset 204 and the environment pointer at
      // offset 196, where findClass and the other wrappers read it.
      int result = ((delegate* unmanaged[Cdecl]<nint*, nint*, nint*, int>) create)((nint*) ((nint) self + 204), (nint*) ((nint) self + 196), args);
      // The option is freed on both outcomes. FreeHGlobal does nothing for the zero pointer given
      // when there is no class path.
      Marshal.FreeHGlobal(option);
      // A nonzero result is a JNI error code, and its decimal text becomes the reason. For
      // example, a second machine in one process gives the message "JNI_CreateJavaVM failed with
      // error -5", which the tests expect.
      if (result != 0)
        Module.setError(self, "JNI_CreateJavaVM failed with error %s", result.ToString());
      return self;
    }

    /// <summary>
    /// The error text carries a %s for the reason. Both strings are copied to ANSI buffers that are
    /// freed as soon as the native overload returns, so they are valid only during that call.
    /// </summary>
    private static unsafe void setError(VirtualJavaMachine*self, string error, string reason)
    {
      IntPtr pszError = Marshal.StringToHGlobalAnsi(error);
      IntPtr pszReason = Marshal.StringToHGlobalAnsi(reason);
      Module.setError(self, (sbyte*) pszError, (sbyte*) pszReason);
      Marshal.FreeHGlobal(pszError);
      Marshal.FreeHGlobal(pszReason);
    }

    /// <summary>
    /// Looks the class up under the slash form of its name. An unknown class gives null and
    /// leaves a pending NoClassDefFoundError.
    /// </summary>
    public static unsafe _jclass* findClass(VirtualJavaMachine*self, sbyte*pClassName)
    {
      // The converted name is written into the block, and the lookup passes the block's buffer at
      // offset 93. A name too long for that buffer is not found, as the tests expect for 150
      // characters.
      Module.setJniClassName(self, pClassName);
      // The environment pointer was stored at offset 196 by JNI_CreateJavaVM; it stays null if
      // creation failed.
      nint env = *(nint*) ((nint) self + 196);
      return ((delegate* unmanaged[Cdecl]<nint, sbyte*, _jclass*>) function(env, 6))(env, (sbyte*) self + 93);
    }

    /// <summary>
    /// The new array holds len zero bytes; a negative len fails in the JVM.
    /// </summary>
    public static unsafe _jbyteArray* newByteArray(VirtualJavaMachine*self, int len)
    {
      nint env = *(nint*) ((nint) self + 196);
      return ((delegate* unmanaged[Cdecl]<nint, int, _jbyteArray*>) function(env, 176))(env, len);
    }

    /// <summary>
    /// Copies len bytes from buff into the array starting at start. buff must hold len bytes, and a
    /// range outside the array leaves an exception pending.
    /// </summary>
    public static unsafe void setByteArrayRegion(VirtualJavaMachine*self, _jbyteArray*array, int start, int len, sbyte*buff)
    {
      nint env = *(nint*) ((nint) self + 196);
      ((delegate* unmanaged[Cdecl]<nint, _jbyteArray*, int, int, sbyte*, void>) function(env, 208))(env, array, start, len, buff);
    }

    /// <summary>
    /// Entry index of a JNIEnv or JavaVM function table, as jni.h orders it.
    /// </summary>
    private static unsafe void* function(nint table, int index) => (*(void***) table)[index];

    /// <summary>
    /// init is the initial value of every slot; 0 leaves each element null until
    /// SetObjectArrayElement fills it.
    /// </summary>
    private static unsafe _jobjectArray* NewObjectArray(nint env, int size, _jclass* type, nint init) =>
      ((delegate* unmanaged[Cdecl]<nint, int, _jclass*, nint, _jobjectArray*>) function(env, 172))(env, size, type, init);

    private static unsafe void SetObjectArrayElement(nint env, _jobjectArray* array, int pos, _jobject* element) =>
      ((delegate* unmanaged[Cdecl]<nint, _jobjectArray*, int, _jobject*, void>) function(env, 174))(env, array, pos, element);

    /// <summary>
    /// Gives the pending throwable, or null when none is pending.
    /// </summary>
    private static unsafe _jthrowable* ExceptionOccurred(nint env) =>
      ((delegate* unmanaged[Cdecl]<nint, _jthrowable*>) function(env, 15))(env);

    /// <summary>
    /// After this call ExceptionOccurred gives null again, which is what the class-loading test
    /// checks after an unknown name.
    /// </summary>
    private static unsafe void ExceptionClear(nint env) =>
      ((delegate* unmanaged[Cdecl]<nint, void>) function(env, 17))(env);

    // args points at the constructor's arguments as jvalues.
    private static unsafe _jobject* NewObjectA(nint env, _jclass* classz, _jmethodID* constructor, sbyte* args) =>
      ((delegate* unmanaged[Cdecl]<nint, _jclass*, _jmethodID*, sbyte*, _jobject*>) function(env, 30))(env, classz, constructor, args);

    private static unsafe _jclass* GetObjectClass(nint env, _jobject* @object) =>
      ((delegate* unmanaged[Cdecl]<nint, _jobject*, _jclass*>) function(env, 31))(env, @object);

    /// <summary>
    /// sig is a JNI descriptor such as ()[B for getBytes. A name or signature that does not match
    /// gives null.
    /// </summary>
    private static unsafe _jmethodID* GetMethodID(nint env, _jclass* classz, sbyte* pMName, sbyte* sig) =>
      ((delegate* unmanaged[Cdecl]<nint, _jclass*, sbyte*, sbyte*, _jmethodID*>) function(env, 33))(env, classz, pMName, sig);

    private static unsafe int GetArrayLength(nint env, _jarray* array) =>
      ((delegate* unmanaged[Cdecl]<nint, _jarray*, int>) function(env, 171))(env, array);

    private static unsafe _jobject* GetObjectArrayElement(nint env, _jobjectArray* array, int pos) =>
      ((delegate* unmanaged[Cdecl]<nint, _jobjectArray*, int, _jobject*>) function(env, 173))(env, array, pos);

    /// <summary>
    /// Turns a java.lang.reflect.Method object into the method ID that the Call functions take;
    /// ToReflectedMethod goes the other way.
    /// </summary>
    private static unsafe _jmethodID* FromReflectedMethod(nint env, _jobject* method) =>
      ((delegate* unmanaged[Cdecl]<nint, _jobject*, _jmethodID*>) function(env, 7))(env, method);

    private static unsafe _jobject* ToReflectedMethod(nint env, _jclass* cls, _jmethodID* methodId, byte isStatic) =>
      ((delegate* unmanaged[Cdecl]<nint, _jclass*, _jmethodID*, byte, _jobject*>) function(env, 9))(env, cls, methodId, isStatic);

    /// <summary>
    /// Copies len bytes out of the array into buff, which must already hold len bytes.
    /// </summary>
    private static unsafe void GetByteArrayRegion(nint env, _jbyteArray* array, int start, int len, sbyte* buff) =>
      ((delegate* unmanaged[Cdecl]<nint, _jbyteArray*, int, int, sbyte*, void>) function(env, 200))(env, array, start, len, buff);

    private static unsafe _jmethodID* GetStaticMethodID(nint env, _jclass* classz, sbyte* pMName, sbyte* sig) =>
      ((delegate* unmanaged[Cdecl]<nint, _jclass*, sbyte*, sbyte*, _jmethodID*>) function(env, 113))(env, classz, pMName, sig);

    // The unused trailing arguments are never read by the JVM.
    private static unsafe _jobject* CallObjectMethodA(nint env, _jobject* @object, _jmethodID* methodId, _jobject* parm1 = null, _jobject* parm2 = null, _jobject* parm3 = null)
    {
      // Each jvalue is eight bytes, so in a 64-bit process this array of object pointers reads as
      // the jvalue array that the A variants take.
      _jobject** args = stackalloc _jobject*[3] { parm1, parm2, parm3 };
      return ((delegate* unmanaged[Cdecl]<nint, _jobject*, _jmethodID*, _jobject**, _jobject*>) function(env, 36))(env, @object, methodId, args);
    }

    private static unsafe void CallStaticVoidMethodA(nint env, _jclass* clazz, _jmethodID* methodId, _jobject* parm1)
    {
      _jobject** args = stackalloc _jobject*[1] { parm1 };
      ((delegate* unmanaged[Cdecl]<nint, _jclass*, _jmethodID*, _jobject**, void>) function(env, 143))(env, clazz, methodId, args);
    }

    private static unsafe void CallVoidMethodA(nint env, _jobject* @object, _jmethodID* methodId, _jobject* parm1 = null, _jobject* parm2 = null)
    {
      _jobject** args = stackalloc _jobject*[2] { parm1, parm2 };
      ((delegate* unmanaged[Cdecl]<nint, _jobject*, _jmethodID*, _jobject**, void>) function(env, 63))(env, @object, methodId, args);
    }

    // The fourth entry of the JavaVM table.
    private static unsafe int DestroyJavaVM(nint vm) =>
      ((delegate* unmanaged[Cdecl]<nint, int>) function(vm, 3))(vm);
}
