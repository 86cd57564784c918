/*
 * Moves values between managed code and the VM's native structures. A native stream keeps a
 * GCHandle to a managed Stream and a name string. StreamConstruct builds both, the Stream
 * functions read through the handle, and StreamDestructor releases them. Managed values reach a VM
 * parameter slot through GetWLType and ConvertObjectToLevel. VM arrays come back through
 * ArrayFromWL, which walks every index with NextArrayPosition, and VM failures become managed
 * exceptions through ThrowError.
 */
using Microsoft.VisualC;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe ushort* atu(CTString* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aya(CTString* p0, ushort* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int azo(CWideString* p0, ushort* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arf(CXError* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bhz(CAnsiString* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(sbyte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(ushort* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bhz(CAnsiString* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(CDateTimeBase* p0, _SYSTEMTIME* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aya(CTString* p0, ushort* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aya(CTString* p0, ushort p1);

	[SpecialName]
	public static unsafe MethodArrayHandle* SetMethodArrayHandle(MethodArrayHandle* i, MethodInfo[] t)
	{
		// The slot holds an existing GCHandle stored as an int; only its Target is replaced.
		IntPtr value = new IntPtr(*(int*)i);
		GCHandle handle = (GCHandle)value;
		handle.Target = t;
		return i;
	}

	public static unsafe MethodInfo[] MethodArrayFromHandle(MethodArrayHandle* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (MethodInfo[])handle.Target;
	}

	public static unsafe ConstructorInfo ConstructorFromHandle(ConstructorInfoHandle* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (ConstructorInfo)handle.Target;
	}

	public static unsafe ushort* GetStreamName(CDotNetStream* i)
	{
		return StringGet((CTString*)((byte*)i + 16));
	}

	public static unsafe void aqo(CDotNetStream* i)
	{
	}

	public static unsafe int aqp(CDotNetStream* i)
	{
		return int.MinValue;
	}

	public static unsafe int StreamRead(CDotNetStream* i, void* pBuffer, uint dwSize, uint* pdwRead)
	{
		// A temporary managed buffer of dwSize bytes receives the read. Only the num bytes
		// actually read, which can be fewer or zero at the end, are copied to pBuffer. pdwRead is
		// optional, and the result is 1 whatever was read.
		byte[] array = new byte[(int)dwSize];
		int num = StreamFromHandle((StreamHandle*)((byte*)i + 12)).Read(array, 0, (int)dwSize);
		if (pdwRead != null)
		{
			*(int*)pdwRead = num;
		}
		Marshal.Copy(array, 0, new IntPtr(pBuffer), num);
		return 1;
	}

	public static unsafe int StreamSeek(CDotNetStream* i, long oOffset, int eMethod)
	{
		SeekOrigin origin = GetSeekOrigin(eMethod);
		// Seek failures surface as the Stream's own exceptions; otherwise 1 is returned.
		StreamFromHandle((StreamHandle*)((byte*)i + 12)).Seek(oOffset, origin);
		return 1;
	}

	public static unsafe long GetStreamPosition(CDotNetStream* i)
	{
		return StreamFromHandle((StreamHandle*)((byte*)i + 12)).Position;
	}

	public static unsafe long GetStreamLength(CDotNetStream* i)
	{
		return StreamFromHandle((StreamHandle*)((byte*)i + 12)).Length;
	}

	public static unsafe long aqx(CDotNetStream* i)
	{
		return StreamFromHandle((StreamHandle*)((byte*)i + 12)).Length;
	}

	public static SeekOrigin GetSeekOrigin(int eMethod)
	{
		// 0, 1 and 2 map to Begin, Current and End; any other value falls back to Begin.
		switch (eMethod)
		{
			case 0:
				return SeekOrigin.Begin;
			case 1:
				return SeekOrigin.Current;
			case 2:
				return SeekOrigin.End;
			default:
				return SeekOrigin.Begin;
		}
	}

	[SpecialName]
	public static unsafe StreamHandle* InitStreamHandle(StreamHandle* i)
	{
		// Allocates a normal GCHandle with no target and stores it as an int in the slot;
		// SetStreamHandle sets the target later, and the handle keeps the Stream reachable until
		// FreeStreamHandle.
		GCHandle handle = GCHandle.Alloc(null);
		IntPtr intPtr = (IntPtr)handle;
		*(int*)i = intPtr.ToInt32();
		return i;
	}

	public static unsafe void FreeStreamHandle(StreamHandle* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		// The slot is zeroed after Free so it no longer holds the released handle value.
		handle.Free();
		*(int*)i = 0;
	}

	[SpecialName]
	public static unsafe StreamHandle* SetStreamHandle(StreamHandle* i, Stream t)
	{
		IntPtr value = new IntPtr(*(int*)i);
		GCHandle handle = (GCHandle)value;
		handle.Target = t;
		return i;
	}

	public static unsafe Stream StreamFromHandle(StreamHandle* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (Stream)handle.Target;
	}

	public static void ThrowOutOfMemory()
	{
		throw new OutOfMemoryException();
	}

	public static unsafe void ThrowError(ushort* pszErrorMsg)
	{
		// The message is the UTF-16 string copied from native memory.
		throw new Exception(ToManagedString(pszErrorMsg));
	}

	public static unsafe void GetAssemblyPath(CTString* clstrPath)
	{
		StringSetManaged(clstrPath, Assembly.GetCallingAssembly().Location);
	}

	public static unsafe void GetAssemblyPath(Assembly pCallingAssembly, CTString* clstrPath)
	{
		StringSetManaged(clstrPath, pCallingAssembly.Location);
	}

	public static unsafe void GetExceptionText(CTString* cszMessage, Exception pEx)
	{
		StringSetManaged(cszMessage, pEx.ToString());
	}

	public static unsafe void GetExceptionMessage(CTString* cszMessage, Exception pEx)
	{
		StringSetManaged(cszMessage, pEx.Message);
	}

	public static unsafe ushort DecimalToLevel(void* pVal, decimal stDecimal, IVMExterne* piVM)
	{
		// The decimal lives in a VM-allocated object whose pointer is written as an int into pVal;
		// 13 is the same decimal kind GetWLType returns.
		IDecimal* ptr = VMNewDecimal(stDecimal, piVM);
		*(int*)pVal = (int)ptr;
		return 13;
	}

	public static unsafe void DateTimeToWL(CDateTime* pclWLDateTime, ref DateTime pNetDateTime)
	{
		// The target is reset first, then each field is copied from year down to millisecond;
		// sub-millisecond ticks and the DateTime Kind are not carried over.
		DateTimeReset((CDateTimeBase*)pclWLDateTime);
		DateTimeSetYear((CDateTimeBase*)pclWLDateTime, pNetDateTime.Year);
		DateTimeSetMonth((CDateTimeBase*)pclWLDateTime, pNetDateTime.Month);
		DateTimeSetDay((CDateTimeBase*)pclWLDateTime, pNetDateTime.Day);
		DateTimeSetHour((CDateTimeBase*)pclWLDateTime, pNetDateTime.Hour);
		DateTimeSetMinute((CDateTimeBase*)pclWLDateTime, pNetDateTime.Minute);
		DateTimeSetSecond((CDateTimeBase*)pclWLDateTime, pNetDateTime.Second);
		DateTimeSetMillisecond((CDateTimeBase*)pclWLDateTime, pNetDateTime.Millisecond);
	}

	public static unsafe object DateTimeFromWL(CDateTime* pclWLDateTime)
	{
		// The DateTime constructor throws ArgumentOutOfRangeException if the VM fields do not form
		// a valid date, such as month 0; the result is returned boxed.
		DateTime dateTime = new DateTime(DateTimeGetYear((CDateTimeBase*)pclWLDateTime), DateTimeGetMonth((CDateTimeBase*)pclWLDateTime), DateTimeGetDay((CDateTimeBase*)pclWLDateTime), DateTimeGetHour((CDateTimeBase*)pclWLDateTime), DateTimeGetMinute((CDateTimeBase*)pclWLDateTime), DateTimeGetSecond((CDateTimeBase*)pclWLDateTime), DateTimeGetMillisecond((CDateTimeBase*)pclWLDateTime));
		return dateTime;
	}

	public static unsafe void StringSetManaged(CTString* clOut, string clIn)
	{
		// The text is copied into an unmanaged UTF-16 buffer that exists only for the StringAssign
		// call and is freed right after.
		IntPtr buffer = Marshal.StringToHGlobalUni(clIn);
		StringAssign(clOut, (ushort*)buffer);
		Marshal.FreeHGlobal(buffer);
	}

	public static unsafe void StringSetManaged(CAnsiString* pclOut, string clIn)
	{
		IntPtr buffer = Marshal.StringToHGlobalAnsi(clIn);
		// Same pattern with an ANSI copy handed to bhz.
		bhz(pclOut, (sbyte*)buffer);
		Marshal.FreeHGlobal(buffer);
	}

	public static unsafe void StringSetManaged(CWideString* pclOut, string clIn)
	{
		IntPtr buffer = Marshal.StringToHGlobalUni(clIn);
		WideStringAssign(pclOut, (ushort*)buffer);
		Marshal.FreeHGlobal(buffer);
	}

	public static unsafe string ToManagedString(sbyte* pszIn)
	{
		return Marshal.PtrToStringAnsi(new IntPtr(pszIn));
	}

	public static unsafe string ToManagedString(ushort* pszIn)
	{
		return Marshal.PtrToStringUni(new IntPtr(pszIn));
	}

	public static unsafe int NextArrayPosition(int nDimNbr, int* tabDimPosWL, int[] gctabDimPosNet, int* tabDimStart, int* tabDimStop)
	{
		// Advances a multi-dimensional index like an odometer, dimension 0 fastest, keeping the
		// 1-based VM position and the .NET position in step, and returns 0 once every dimension
		// has wrapped. Example with bounds 0..1 by 0..2: from (1,0), dimension 0 goes to 2,
		// exceeds its stop and resets to 0 (VM position 1), then dimension 1 goes to 1, giving
		// (0,1) and a return of 1.
		int num = 0;
		int num2 = 0;
		while (num < nDimNbr && num2 == 0)
		{
			gctabDimPosNet[num] = gctabDimPosNet[num] + 1;
			tabDimPosWL[num] = tabDimPosWL[num] + 1;
			if (gctabDimPosNet[num] > tabDimStop[num])
			{
				gctabDimPosNet[num] = tabDimStart[num];
				tabDimPosWL[num] = 1;
			}
			else
			{
				num2 = 1;
			}
			num++;
		}
		return num2;
	}

	public static unsafe Array ArrayFromWL(CWLCommunArray* pclWLArray, IVMExterne* piVM, CXError* pclError, Type pgcTypeElt)
	{
		int arrayRank = 0;
		Array array = null;
		int[] lengths = null;
		arrayRank = CommunArrayDimensionCount(pclWLArray);
		// A VM array with no dimensions yields null rather than an empty array.
		if (arrayRank == 0)
		{
			array = null;
		}
		else
		{
			lengths = new int[arrayRank];
			int* ptr = CommunArrayDimensions(pclWLArray);
			int num = 0;
			while (num < arrayRank)
			{
				lengths[num] = ptr[num];
				num++;
			}
			if ((object)pgcTypeElt == null)
			{
				pgcTypeElt = typeof(object);
			}
			// CreateInstance with lengths gives zero lower bounds, so the filling overload walks
			// .NET indexes from 0 while VM positions start at 1.
			array = Array.CreateInstance(pgcTypeElt, lengths);
			ArrayFromWL(array, pclWLArray, piVM, pclError, pgcTypeElt);
		}
		return array;
	}

	public static ushort GetWLType(object pNetObject, int bCompatibleAnsi16)
	{
		// pNetObject must not be null, since its GetType is called.
		return GetWLType(pNetObject.GetType(), bCompatibleAnsi16);
	}

	public static Type GetNetType(ushort eType)
	{
		// Several kinds share a .NET type, for example 10 and 13 both give decimal and 17 and 81
		// give char; any unlisted kind gives object.
		switch (eType)
		{
			case 0:
				return typeof(object);
			case 1:
				return typeof(bool);
			case 2:
				return typeof(byte);
			case 3:
				return typeof(ushort);
			case 4:
				return typeof(uint);
			case 5:
				return typeof(ulong);
			case 6:
				return typeof(sbyte);
			case 7:
				return typeof(short);
			case 8:
				return typeof(int);
			case 9:
				return typeof(long);
			case 10:
				return typeof(decimal);
			case 11:
				return typeof(float);
			case 12:
				return typeof(double);
			case 13:
				return typeof(decimal);
			case 14:
				return typeof(uint);
			case 15:
				return typeof(IntPtr);
			case 17:
			case 81:
				return typeof(char);
			case 16:
			case 18:
			case 19:
			case 21:
			case 22:
			case 23:
			case 110:
				return typeof(string);
			case 20:
				return typeof(object);
			case 24:
			case 25:
			case 26:
			case 128:
			case 129:
				return typeof(DateTime);
			case 27:
				return typeof(TimeSpan);
			case 72:
			case 4168:
				return typeof(object);
			default:
				return typeof(object);
		}
	}

	public static unsafe ushort ConvertObjectToLevel(object pObject, IVMExterne* piVM, CXError* pclError, void* pVal, int* pbSpecial)
	{
		// A null pObject yields a null type here, so this overload returns 72 for null instead of
		// the VM null kind.
		return ConvertObjectToLevel(pObject, pObject?.GetType(), piVM, pclError, pVal, pbSpecial);
	}

	public static DateTime ToDateTime(object pNetObject)
	{
		return (DateTime)pNetObject;
	}

	public static Array ToArray(object pNetObject)
	{
		return pNetObject as Array;
	}

	public static void ThrowError(uint nErreur)
	{
		throw new Exception("WL error " + nErreur);
	}

	public static unsafe void gInitModule()
	{
		// Clears the shared VM pointer; nRunWDL sets it again.
		gpclAccesVM = null;
	}

	// the stream's construct and destruct: +12 the Stream's handle, +16 its name
	[SpecialName]
	public static unsafe CDotNetStream* StreamConstruct(CDotNetStream* i, Stream t, string sNom)
	{
		// The handle must exist before its Target is set, so InitStreamHandle runs inside
		// SetStreamHandle's argument.
		SetStreamHandle(InitStreamHandle((StreamHandle*)((byte*)i + 12)), t);
		StringSetManaged(StringConstruct((CTString*)((byte*)i + 16)), sNom);
		return i;
	}

	public static unsafe void StreamDestructor(CDotNetStream* i)
	{
		// Freeing the GCHandle lets the Stream be collected; the name string is destroyed
		// afterwards.
		FreeStreamHandle((StreamHandle*)((byte*)i + 12));
		StringDestruct((CTString*)((byte*)i + 16));
	}

	public static unsafe void ArrayFromWL(Array array, CWLCommunArray* pclWLArray, IVMExterne* piVM, CXError* pclError, Type pgcTypeElt)
	{
		int nDimNbr = array.Rank;
		// The three position tables live on the stack, sized by rank; the .NET position is a heap
		// array because Array.SetValue needs an int[].
		int* tabDimPosWL = stackalloc int[nDimNbr];
		int* tabDimStart = stackalloc int[nDimNbr];
		int* tabDimStop = stackalloc int[nDimNbr];
		int[] gctabDimPosNet = new int[nDimNbr];
		for (int num = 0; num < nDimNbr; num++)
		{
			tabDimPosWL[num] = 1;
			tabDimStart[num] = gctabDimPosNet[num] = array.GetLowerBound(num);
			tabDimStop[num] = array.GetUpperBound(num);
		}
		STOperationDotNet stOperation = new STOperationDotNet { m_piVM = (int)piVM, m_pclErreur = (int)pclError };
		// An empty array skips the loop, so no element is read from the VM.
		int bSuite = array.Length != 0 ? 1 : 0;
		while (bSuite != 0)
		{
			object obj = null;
			if (ExtractArgument(ref obj, CommunArrayElement(pclWLArray, tabDimPosWL), pgcTypeElt, &stOperation) == 0)
			{
				// A failed element conversion throws with the message held in pclError.
				ThrowError(StringGet(&pclError->m_sMessage));
			}
			array.SetValue(obj, gctabDimPosNet);
			bSuite = NextArrayPosition(nDimNbr, tabDimPosWL, gctabDimPosNet, tabDimStart, tabDimStop);
		}
	}

	public static ushort GetWLType(Type pNetType, int bCompatibleAnsi16)
	{
		// IntPtr and TimeSpan have TypeCode.Object, so they are tested after the switch; any other
		// type without a listed TypeCode becomes DotNetElementClassId. A nonzero bCompatibleAnsi16
		// selects 17 and 16 instead of 81 and 110.
		switch (Type.GetTypeCode(pNetType))
		{
			case TypeCode.Boolean:
				return 1;
			case TypeCode.Byte:
				return 2;
			case TypeCode.UInt16:
				return 3;
			case TypeCode.UInt32:
				return 4;
			case TypeCode.UInt64:
				return 5;
			case TypeCode.SByte:
				return 6;
			case TypeCode.Int16:
				return 7;
			case TypeCode.Int32:
				return 8;
			case TypeCode.Int64:
				return 9;
			case TypeCode.Single:
				return 11;
			case TypeCode.Double:
				return 12;
			case TypeCode.Decimal:
				return 13;
			case TypeCode.Char:
				return (ushort)(bCompatibleAnsi16 != 0 ? 17 : 81);
			case TypeCode.String:
				return (ushort)(bCompatibleAnsi16 != 0 ? 16 : 110);
			case TypeCode.DateTime:
				return 24;
		}
		if (pNetType == typeof(IntPtr))
		{
			return 15;
		}
		if (pNetType == typeof(TimeSpan))
		{
			return 27;
		}
		return DotNetElementClassId;
	}

	// the value to the level's value pVal, its WL kind returned: the WL Null for null, 72 when there is no type
	public static unsafe ushort ConvertObjectToLevel(object pObject, Type pType, IVMExterne* piVM, CXError* pclError, void* pVal, int* pbSpecial)
	{
		if ((object)pType == null)
		{
			return 72;
		}
		*pbSpecial = 0;
		if (pObject == null)
		{
			return TypeNullWL;
		}
		// The kind comes from the object's runtime type with bCompatibleAnsi16 0, so pType serves
		// only the null check above, and chars and strings always take 81 and 110.
		ushort num = GetWLType(pObject.GetType(), 0);
		switch (num)
		{
			case 1:
				*(int*)pVal = (bool)pObject ? 1 : 0;
				break;
			case 5:
				*(ulong*)pVal = (ulong)pObject;
				break;
			case 9:
				*(long*)pVal = (long)pObject;
				break;
			case 11:
				*(float*)pVal = (float)pObject;
				break;
			case 12:
				*(double*)pVal = (double)pObject;
				break;
			case 13:
				return DecimalToLevel(pVal, (decimal)pObject, piVM);
			case 15:
				*(int*)pVal = ((IntPtr)pObject).ToInt32();
				break;
			case 81:
				*(int*)pVal = (char)pObject;
				break;
			// StringConstruct initializes the slot as a string object before StringSetManaged
			// copies the text into it.
			case 110:
				StringSetManaged(StringConstruct((CTString*)pVal), (string)pObject);
				break;
			case 24:
				DateTime dateTime = ToDateTime(pObject);
				DateTimeToWL((CDateTime*)pVal, ref dateTime);
				break;
			// A TimeSpan travels as its tick count, 10,000,000 per second.
			case 27:
				*(long*)pVal = ((TimeSpan)pObject).Ticks;
				break;
			// Any other object is wrapped by InstanceConstruct; its pointer is stored as an int,
			// and pbSpecial is set to 1 to mark the slot.
			case DotNetElementClassId:
				*(int*)pVal = (int)InstanceConstruct(pObject);
				*pbSpecial = 1;
				break;
			// Byte and the 16- and 32-bit integers land here, go through Int64 and are truncated
			// to int unchecked; a uint 4000000000 is written as -294967296.
			default:
				*(int*)pVal = unchecked((int)Convert.ToInt64(pObject));
				break;
		}
		return num;
	}
}
