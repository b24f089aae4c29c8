namespace Doodle
{
}
