namespace EntityDeveloper.Editors
{
}
