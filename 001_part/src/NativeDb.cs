namespace NativeDb
{
}
