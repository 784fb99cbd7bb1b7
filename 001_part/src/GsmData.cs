namespace GsmData
{
}
