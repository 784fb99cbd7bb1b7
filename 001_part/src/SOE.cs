namespace SOE
{
}
