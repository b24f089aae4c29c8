namespace UICommon
{
}
