// Stand-in for the C++ runtime's operator new / delete: all native memory of the bridge comes from one
// arena mapped below 2 GiB, so that every pointer fits the 4-byte slots of the 32-bit layouts.
using System;
using System.Runtime.InteropServices;

unsafe partial class Module1
{
    [DllImport("libc", SetLastError = true)]
    static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    const int ArenaSize = 256 << 20;
    static long s_nArenaNext, s_nArenaEnd;
    static readonly int*[] s_tabLibres = new int*[32];

    public static void* @new(uint size)
    {
        lock (s_tabLibres)
        {
            int classe = 4;
            while ((1u << classe) < size + 8) classe++;
            int* bloc = s_tabLibres[classe];
            if (bloc != null)
                s_tabLibres[classe] = *(int**)(bloc + 2);
            else
            {
                if (s_nArenaEnd == 0)
                {
                    // PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS|MAP_NORESERVE
                    s_nArenaNext = (long)mmap(new IntPtr(0x10000000), new UIntPtr(ArenaSize), 3, 0x4022, -1, IntPtr.Zero);
                    if (s_nArenaNext == -1 || s_nArenaNext + ArenaSize > 0x7FFFFFFF)
                        throw new OutOfMemoryException("no native memory below 2 GiB (mmap gave 0x" + s_nArenaNext.ToString("x") + ")");
                    s_nArenaEnd = s_nArenaNext + ArenaSize;
                }
                if (s_nArenaNext + (1L << classe) > s_nArenaEnd) ThrowOutOfMemory();
                bloc = (int*)s_nArenaNext;
                s_nArenaNext += 1L << classe;
            }
            *bloc = classe;
            // Every block is zeroed before it is returned, unlike C++ operator new, which leaves
            // the storage uninitialized.
            for (byte* octet = (byte*)(bloc + 2); octet < (byte*)bloc + (1 << classe); octet++) *octet = 0;
            return bloc + 2;
        }
    }

    public static void delete(void* p)
    {
        if (p == null) return;
        lock (s_tabLibres)
        {
            int* bloc = (int*)p - 2;
            *(int**)p = s_tabLibres[*bloc];
            s_tabLibres[*bloc] = bloc;
        }
    }
}
