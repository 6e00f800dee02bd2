/*
 * Callback that takes a ModelProject and returns nothing.
 */
namespace EntityDeveloper.Project
{
	internal delegate void ModelProjectHandler(ModelProject project);
}
