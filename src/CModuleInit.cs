/*
 * Calling the empty CheckInit triggers the static constructor, which runs Module1.gInitModule
 * once, clearing the VM pointer.
 */
using System;

internal class CModuleInit
{
	public static CModuleInit gpclModuleInit;

	public CModuleInit()
	{
		Module1.gInitModule();
	}

	public static void CheckInit()
	{
	}

	public void __dtor()
	{
		GC.SuppressFinalize(this);
	}

	static CModuleInit()
	{
		gpclModuleInit = new CModuleInit();
	}
}
