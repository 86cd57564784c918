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
	public static extern unsafe int azo(c* p0, ushort* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int azo(c* p0, ushort* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arf(CXError* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgl(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgm(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgn(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgo(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgp(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgq(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgr(CDateTimeBase* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgt(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgu(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgv(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgw(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgx(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgy(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bgz(CDateTimeBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bhc(CWLCommunArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int* bhd(CWLCommunArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bhz(b* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(sbyte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(ushort* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int bhz(b* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bgs(CDateTimeBase* p0, _SYSTEMTIME* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aya(CTString* p0, ushort* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aya(CTString* p0, ushort p1);

	[SpecialName]
	public static unsafe bx* aqk(bx* i, MethodInfo[] t)
	{
		IntPtr value = new IntPtr(*(int*)i);
		GCHandle handle = (GCHandle)value;
		handle.Target = t;
		return i;
	}

	public static unsafe MethodInfo[] aql(bx* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (MethodInfo[])handle.Target;
	}

	public static unsafe ConstructorInfo aqm(r* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (ConstructorInfo)handle.Target;
	}

	public static unsafe ushort* aqn(CDotNetStream* i)
	{
		ushort* result = atu((CTString*)((byte*)i + 16));
		return result;
	}

	public static unsafe void aqo(CDotNetStream* i)
	{
	}

	public static unsafe int aqp(CDotNetStream* i)
	{
		return int.MinValue;
	}

	public static unsafe int aqt(CDotNetStream* i, void* pBuffer, uint dwSize, uint* pdwRead)
	{
		byte[] array = new byte[(int)dwSize];
		int num = arc((cs*)((byte*)i + 12)).Read(array, 0, (int)dwSize);
		if (pdwRead != null)
		{
			*(int*)pdwRead = num;
		}
		Marshal.Copy(array, 0, new IntPtr(pBuffer), num);
		return 1;
	}

	public static unsafe int aqu(CDotNetStream* i, long oOffset, int eMethod)
	{
		SeekOrigin origin = aqy(eMethod);
		arc((cs*)((byte*)i + 12)).Seek(oOffset, origin);
		return 1;
	}

	public static unsafe long aqv(CDotNetStream* i)
	{
		return arc((cs*)((byte*)i + 12)).Position;
	}

	public static unsafe long aqw(CDotNetStream* i)
	{
		return arc((cs*)((byte*)i + 12)).Length;
	}

	public static unsafe long aqx(CDotNetStream* i)
	{
		return arc((cs*)((byte*)i + 12)).Length;
	}

	public static SeekOrigin aqy(int eMethod)
	{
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
	public static unsafe cs* aqz(cs* i)
	{
		GCHandle handle = GCHandle.Alloc(null);
		IntPtr intPtr = (IntPtr)handle;
		*(int*)i = intPtr.ToInt32();
		return i;
	}

	public static unsafe void ara(cs* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		handle.Free();
		*(int*)i = 0;
	}

	[SpecialName]
	public static unsafe cs* arb(cs* i, Stream t)
	{
		IntPtr value = new IntPtr(*(int*)i);
		GCHandle handle = (GCHandle)value;
		handle.Target = t;
		return i;
	}

	public static unsafe Stream arc(cs* i)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)i);
		return (Stream)handle.Target;
	}

	public static void are()
	{
		throw new OutOfMemoryException();
	}

	public static unsafe void arf(ushort* pszErrorMsg)
	{
		string message = null;
		message = Module1.arq(pszErrorMsg);
		throw new Exception(message);
	}

	public static unsafe void arg(CTString* clstrPath)
	{
		string path = null;
		Assembly assembly = null;
		path = null;
		assembly = Assembly.GetCallingAssembly();
		path = assembly.Location;
		arp(clstrPath, path);
	}

	public static unsafe void arg(Assembly pCallingAssembly, CTString* clstrPath)
	{
		string cpath = null;
		cpath = pCallingAssembly.Location;
		arp(clstrPath, cpath);
	}

	public static unsafe void arh(CTString* cszMessage, Exception pEx)
	{
		string cszMessage2 = null;
		cszMessage2 = pEx.ToString();
		arp(cszMessage, cszMessage2);
	}

	public static unsafe void ari(CTString* cszMessage, Exception pEx)
	{
		arp(cszMessage, pEx.Message);
	}

	public static unsafe ushort ark(void* pVal, decimal stDecimal, IVMExterne* piVM)
	{
		IDecimal* ptr = arj(stDecimal, piVM);
		*(int*)pVal = (int)ptr;
		return 13;
	}

	public static unsafe void arn(CDateTime* pclWLDateTime, ref DateTime pNetDateTime)
	{
		bgs((CDateTimeBase*)pclWLDateTime);
		bgr((CDateTimeBase*)pclWLDateTime, pNetDateTime.Year);
		bgq((CDateTimeBase*)pclWLDateTime, pNetDateTime.Month);
		bgp((CDateTimeBase*)pclWLDateTime, pNetDateTime.Day);
		bgo((CDateTimeBase*)pclWLDateTime, pNetDateTime.Hour);
		bgn((CDateTimeBase*)pclWLDateTime, pNetDateTime.Minute);
		bgm((CDateTimeBase*)pclWLDateTime, pNetDateTime.Second);
		bgl((CDateTimeBase*)pclWLDateTime, pNetDateTime.Millisecond);
	}

	public static unsafe object aro(CDateTime* pclWLDateTime)
	{
		DateTime dateTime = new DateTime(bgt((CDateTimeBase*)pclWLDateTime), bgu((CDateTimeBase*)pclWLDateTime), bgv((CDateTimeBase*)pclWLDateTime), bgw((CDateTimeBase*)pclWLDateTime), bgx((CDateTimeBase*)pclWLDateTime), bgy((CDateTimeBase*)pclWLDateTime), bgz((CDateTimeBase*)pclWLDateTime));
		object obj = dateTime;
		return obj;
	}

	public static unsafe void arp(CTString* clOut, string clIn)
	{
		ushort* ptr = null;
		IntPtr num = Marshal.StringToHGlobalUni(clIn);
		ptr = (ushort*)(void*)num;
		aya(clOut, ptr);
		IntPtr hglobal = new IntPtr(ptr);
		Marshal.FreeHGlobal(hglobal);
	}

	public static unsafe void arp(b* pclOut, string clIn)
	{
		sbyte* ptr = null;
		IntPtr num = Marshal.StringToHGlobalAnsi(clIn);
		ptr = (sbyte*)(void*)num;
		bhz(pclOut, ptr);
		IntPtr hglobal = new IntPtr(ptr);
		Marshal.FreeHGlobal(hglobal);
	}

	public static unsafe void arp(c* pclOut, string clIn)
	{
		ushort* ptr = null;
		IntPtr num = Marshal.StringToHGlobalUni(clIn);
		ptr = (ushort*)(void*)num;
		azo(pclOut, ptr);
		IntPtr hglobal = new IntPtr(ptr);
		Marshal.FreeHGlobal(hglobal);
	}

	public static unsafe string arq(sbyte* pszIn)
	{
		string result = null;
		IntPtr ptr = new IntPtr(pszIn);
		result = Marshal.PtrToStringAnsi(ptr);
		return result;
	}

	public static unsafe string arq(ushort* pszIn)
	{
		string result = null;
		IntPtr ptr = new IntPtr(pszIn);
		result = Marshal.PtrToStringUni(ptr);
		return result;
	}

	public static unsafe int ars(int nDimNbr, int* tabDimPosWL, int[] gctabDimPosNet, int* tabDimStart, int* tabDimStop)
	{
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

	public static unsafe Array art(CWLCommunArray* pclWLArray, IVMExterne* piVM, CXError* pclError, Type pgcTypeElt)
	{
		int arrayRank = 0;
		Array array = null;
		int[] lengths = null;
		arrayRank = bhc(pclWLArray);
		if (arrayRank == 0)
		{
			array = null;
		}
		else
		{
			lengths = new int[arrayRank];
			int* ptr = bhd(pclWLArray);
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
			array = Array.CreateInstance(pgcTypeElt, lengths);
			art(array, pclWLArray, piVM, pclError, pgcTypeElt);
		}
		return array;
	}

	public static ushort aru(object pNetObject, int bCompatibleAnsi16)
	{
		ushort num = aru(pNetObject.GetType(), bCompatibleAnsi16);
		return num;
	}

	public static Type arv(ushort eType)
	{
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

	public static unsafe ushort arx(object pObject, IVMExterne* piVM, CXError* pclError, void* pVal, int* pbSpecial)
	{
		Type type = null;
		if (pObject != null)
		{
			type = pObject.GetType();
		}
		ushort num = arx(pObject, type, piVM, pclError, pVal, pbSpecial);
		return num;
	}

	public static DateTime asa(object pNetObject)
	{
		DateTime result = (DateTime)pNetObject;
		return result;
	}

	public static Array asb(object pNetObject)
	{
		Array result = null;
		result = pNetObject as Array;
		return result;
	}
}
