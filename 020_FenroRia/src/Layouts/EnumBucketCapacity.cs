/// <summary>
/// Bucket capacities of the native broad-phase grid, each a power of two.
/// </summary>
internal enum EnumBucketCapacity
{
    Capacity4 = 4,
    Capacity8 = 8,
    Capacity16 = 16,
    Capacity32 = 32,
    Capacity64 = 64,
    Capacity128 = 128,
    Capacity256 = 256,
    Capacity512 = 512,
    Capacity1024 = 1024,
    Capacity2048 = 2048,
    Capacity4096 = 4096,
    Capacity8192 = 8192,
    Capacity16384 = 16384,
    Capacity32768 = 32768
}
