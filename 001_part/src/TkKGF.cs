namespace TkKGF
{
}
