// Layout of the BelviLix native core's CObjArray (C++/CLI): its destructor; its functions are in the native core's stand-in, stubs/BelviLixNative.
unsafe public partial struct CObjArray
{
    public void* destroy(uint flags)
    {
        fixed (CObjArray* self = &this)
        {
            return NativeModule.destroyObjArray(self, flags);
        }
    }
}
