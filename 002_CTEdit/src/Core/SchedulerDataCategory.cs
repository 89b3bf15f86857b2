namespace CTEdit.Core
{
}
