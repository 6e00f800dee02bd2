/*
 * Exclusion entry for an update wizard trigger, pairing the trigger name with its table.
 */
namespace EntityDeveloper
{
	public class UpdateWizardExcludeTrigger : UpdateWizardExcludeObject
	{
		public string Table;

		public UpdateWizardExcludeTrigger(string name, string table)
			: base(name)
		{
			Table = table;
		}
	}
}
