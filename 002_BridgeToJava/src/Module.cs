/*
 * Thin wrappers over a native VirtualJavaMachine structure, which is addressed only by byte
 * offsets, plus libc and exception entry points. Each JNI wrapper reads the JNIEnv pointer stored
 * at offset 196 and forwards to the matching JNI function. The state helpers share the other
 * fields: a failure flag at 12, the message text from 13, a class name area at 93 and the virtual
 * machine handle at 204. The JVM-prefixed functions take untyped pointers for JavaBridge.init,
 * which checks success, reads the reason and terminates on failure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void __CxxUnregisterExceptionObject(void*p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxRegisterExceptionObject(void*p0, void*p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", EntryPoint = "malloc")]
    public static unsafe extern void* @new(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxDetectRethrow(void*p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxExceptionFilter(void*p0, void*p1, int p2, void*p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", EntryPoint = "free")]
    public static unsafe extern void delete(void*p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc")]
    public static unsafe extern sbyte* strcpy(sbyte* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void _CxxThrowException(void*p0, _s__ThrowInfo *p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc")]
    public static unsafe extern void free(void*p0);

    /// <summary>
    /// JavaString.toNetString takes count + 1 bytes from here so the byte copy has room for a
    /// terminator, then returns them with free.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc")]
    public static unsafe extern void* malloc(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern HINSTANCE__ *LoadLibraryA(sbyte*p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc")]
    public static unsafe extern void* memset(void*p0, int p1, uint p2);

    /// <summary>
    /// Counts bytes up to the terminator; toJavaString sizes its byte array with it and
    /// setJniClassName caps the copy with it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc")]
    public static unsafe extern uint strlen(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int fl(void*p0, uint p1, void*p2);

    public static unsafe _jobjectArray* newObjectArray(VirtualJavaMachine*self, _jclass*type, int size)
    {
      // The trailing 0 is the initial element, so every slot of the new array starts as null until
      // setObjectArrayElement fills it.
      return NewObjectArray(*(nint*) ((nint) self + 196), size, type, 0);
    }

    public static unsafe void setObjectArrayElement(VirtualJavaMachine*self, _jobjectArray*array, int pos, _jobject*element)
    {
      SetObjectArrayElement(*(nint*) ((nint) self + 196), array, pos, element);
    }

    public static unsafe sbyte* getVmErrorMessage(VmError*self)
    {
      // A VmError holds only a string pointer in its first word; initVmError stores it and this
      // returns it, without copying the text.
      return *(sbyte**) self;
    }

    [SpecialName]
    public static unsafe VmError* initVmError(VmError*self, sbyte*error)
    {
      *(sbyte**) self = error;
      return self;
    }

    /// <summary>
    /// Lays out a count of 0 at offset 0, the capacity at 4 and a buffer of capacity * 4 bytes at
    /// 8; for maxMarshall 10 the buffer is 40 bytes.
    /// </summary>
    [SpecialName]
    public static unsafe QuickMarshaller* initQuickMarshaller(QuickMarshaller*self, int maxMarshall)
    {
      *(int*) self = 0;
      *(int*) ((nint) self + 4) = maxMarshall;
      *(void**) ((nint) self + 8) = Module.@new((uint) (*(int*) ((nint) self + 4) * 4));
      return self;
    }

    public static unsafe _jthrowable* exceptionOccurred(VirtualJavaMachine*self)
    {
      return ExceptionOccurred(*(nint*) ((nint) self + 196));
    }

    public static unsafe void exceptionClear(VirtualJavaMachine*self)
    {
      // loadClass calls this after findClass returns null, so the pending Java exception does not
      // stay raised for the next JNI call.
      ExceptionClear(*(nint*) ((nint) self + 196));
    }

    public static unsafe _jobject* newObject(VirtualJavaMachine*self, _jclass*classz, _jmethodID*constructor, sbyte*args)
    {
      // args points at an argument array: instanciateBean passes null for a no-argument
      // constructor, and toJavaString passes the address of its byte array pointer as the single
      // argument.
      return NewObjectA(*(nint*) ((nint) self + 196), classz, constructor, args);
    }

    public static unsafe _jmethodID* getMethodId(VirtualJavaMachine*self, _jclass*classz, sbyte*pMName, sbyte*sig)
    {
      return GetMethodID(*(nint*) ((nint) self + 196), classz, pMName, sig);
    }

    public static unsafe _jobject* callObjectMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId)
    {
      // The callObjectMethod overloads differ only in how many object arguments, zero to three,
      // are passed on to CallObjectMethodA.
      return CallObjectMethodA(*(nint*) ((nint) self + 196), @object, methodId);
    }

    public static unsafe _jobject* callObjectMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId, _jobject*parm1)
    {
      return CallObjectMethodA(*(nint*) ((nint) self + 196), @object, methodId, parm1);
    }

    public static unsafe void callStaticVoidMethod(VirtualJavaMachine*self, _jclass*clazz, _jmethodID*methodId, _jobject*parm1)
    {
      CallStaticVoidMethodA(*(nint*) ((nint) self + 196), clazz, methodId, parm1);
    }

    public static unsafe _jclass* getObjectClass(VirtualJavaMachine*self, _jobject*@object)
    {
      return GetObjectClass(*(nint*) ((nint) self + 196), @object);
    }

    public static unsafe int getArrayLength(VirtualJavaMachine*self, _jobject*array)
    {
      // Any object is cast to an array here, so callers must pass a real array, as
      // introspectMethods and toNetString do.
      return GetArrayLength(*(nint*) ((nint) self + 196), (_jarray*) array);
    }

    public static unsafe _jobject* getObjectArrayElement(VirtualJavaMachine*self, _jobject*array, int pos)
    {
      return GetObjectArrayElement(*(nint*) ((nint) self + 196), (_jobjectArray*) array, pos);
    }

    public static unsafe _jobject* callObjectMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId, _jobject*parm1, _jobject*parm2)
    {
      return CallObjectMethodA(*(nint*) ((nint) self + 196), @object, methodId, parm1, parm2);
    }

    public static unsafe _jobject* callObjectMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId, _jobject*parm1, _jobject*parm2, _jobject*parm3)
    {
      return CallObjectMethodA(*(nint*) ((nint) self + 196), @object, methodId, parm1, parm2, parm3);
    }

    public static unsafe void callVoidMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId)
    {
      CallVoidMethodA(*(nint*) ((nint) self + 196), @object, methodId);
    }

    public static unsafe void callVoidMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId, _jobject*parm1)
    {
      CallVoidMethodA(*(nint*) ((nint) self + 196), @object, methodId, parm1);
    }

    public static unsafe void callVoidMethod(VirtualJavaMachine*self, _jobject*@object, _jmethodID*methodId, _jobject*parm1, _jobject*parm2)
    {
      CallVoidMethodA(*(nint*) ((nint) self + 196), @object, methodId, parm1, parm2);
    }

    public static unsafe _jmethodID* fromReflectedMethod(VirtualJavaMachine*self, _jobject*method)
    {
      // Turns a java.lang.reflect.Method into a method ID; toReflectedMethod goes the other way,
      // and its 0 marks the method as not static.
      return FromReflectedMethod(*(nint*) ((nint) self + 196), method);
    }

    public static unsafe _jobject* toReflectedMethod(VirtualJavaMachine*self, _jclass*cls, _jmethodID*methodId)
    {
      return ToReflectedMethod(*(nint*) ((nint) self + 196), cls, methodId, 0);
    }

    public static unsafe void getByteArrayRegion(VirtualJavaMachine*self, _jbyteArray*array, int start, int len, sbyte*buff)
    {
      // Copies len bytes from start into buff and adds no terminator; toNetString writes the zero
      // byte itself.
      GetByteArrayRegion(*(nint*) ((nint) self + 196), array, start, len, buff);
    }

    /// <summary>
    /// Setting the byte at 12 to 1 is what succeeded reads as failure. The 183-byte limit is 196 −
    /// 13, the room from the message start up to the JNIEnv pointer.
    /// </summary>
    public static unsafe sbyte* setError(VirtualJavaMachine*self, sbyte*pszError, sbyte*reason)
    {
      *((sbyte*) self + 12) = 1;
      // Without a reason the text is copied as is; with one it is used as a format holding the
      // reason. The message starts at offset 13 and may run on over the class name area, which
      // a failed machine doesn't use, but is cut before the JNIEnv pointer at offset 196.
      if (reason == null)
        Module.strcpy((sbyte*) ((nint) self + 13), pszError);
      else
        Module.snprintf((sbyte*) ((nint) self + 13), 183U, pszError, reason);
      return (sbyte*) self + 13;
    }

    /// <summary>
    /// Writes the name at offset 93 in slash form, so "java.lang.String" becomes
    /// "java/lang/String", matching JavaClass.nameToJava.
    /// </summary>
    public static unsafe void setJniClassName(VirtualJavaMachine*self, sbyte*pClassName)
    {
      int i = 0;
      // At most 99 bytes are copied, so a longer name is cut short and stays terminated.
      int length = Math.Min((int) Module.strlen(pClassName), 99);
      // Clearing all 100 bytes first leaves a zero after the copied characters, since at most 99
      // are written.
      Module.memset((void*) ((nint) self + 93), 0, 100U);
      while (i < length)
      {
        if (pClassName[i] == '.')
          *((sbyte*) self + 93 + i) = (sbyte) '/';
        else
          *((sbyte*) self + 93 + i) = pClassName[i];
        i = i + 1;
      }
    }

    public static unsafe _jmethodID* getStaticMethodId(VirtualJavaMachine*self, _jclass*classz, sbyte*pMName, sbyte*sig)
    {
      return GetStaticMethodID(*(nint*) ((nint) self + 196), classz, pMName, sig);
    }

    public static unsafe sbyte* getErrorMessage(VirtualJavaMachine*self)
    {
      return (sbyte*) self + 13;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool succeeded(VirtualJavaMachine*self) => *((sbyte*) self + 12) == 0;

    public static unsafe void destroyVirtualJavaMachine(VirtualJavaMachine*self)
    {
      // Offset 204 holds the virtual machine handle; zero means none was created, so nothing is
      // destroyed.
      if (*(nint*) ((nint) self + 204) != 0)
        DestroyJavaVM(*(nint*) ((nint) self + 204));
    }

    public static unsafe int JVMsucceeded(void*pJvm)
    {
      VirtualJavaMachine* jvm = (VirtualJavaMachine*) pJvm;
      // Turns the bool into 1 or 0; JavaBridge.init treats 0 as a failed start and reads the
      // reason before terminating.
      return Module.succeeded(jvm) ? 1 : 0;
    }

    public static unsafe sbyte* JVMgetErrorMessage(void*pJvm)
    {
      VirtualJavaMachine* jvm = (VirtualJavaMachine*) pJvm;
      return Module.getErrorMessage(jvm);
    }

    public static unsafe void JVMterminate(void*pJvm)
    {
      VirtualJavaMachine* jvm = (VirtualJavaMachine*) pJvm;
      // A null pointer is ignored, so terminating twice after the caller nulls its field does
      // nothing.
      if (jvm == null)
        return;
      // Flag 1 asks deleteVirtualJavaMachine to free the structure as well as destroy the machine.
      Module.deleteVirtualJavaMachine(jvm, 1U);
    }

    public static unsafe void* deleteVirtualJavaMachine(VirtualJavaMachine*self, uint flags)
    {
      // The machine is destroyed before the structure is freed, because destroyVirtualJavaMachine
      // reads the handle at offset 204 from the structure.
      Module.destroyVirtualJavaMachine(self);
      if ((flags & 1) != 0)
        Module.delete(self);
      // When bit 0 was set, the returned pointer refers to freed memory and is only an address.
      return (void*) self;
    }
}
