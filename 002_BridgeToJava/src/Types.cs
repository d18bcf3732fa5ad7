using System.Runtime.InteropServices;

// JNI handles: the JVM owns what they point at, so only their addresses are used.
public struct _jobject {}
public struct _jclass {}
public struct _jstring {}
public struct _jarray {}
public struct _jobjectArray {}
public struct _jbyteArray {}
public struct _jthrowable {}
public struct _jmethodID {}
public struct HINSTANCE__ {}
public struct _s__ThrowInfo {}

/// <summary>
/// The machine block: the library handle at offset 0, the failure flag at 12, the error message
/// at 13, the JNI class name at 93, the JNIEnv pointer at 196 and the JavaVM pointer at 204.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 212)]
public struct VirtualJavaMachine {}

public unsafe struct VmError
{
    private sbyte* _message;
}

/// <summary>
/// A count at offset 0, the maximum at 4 and the slot buffer at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct QuickMarshaller {}
