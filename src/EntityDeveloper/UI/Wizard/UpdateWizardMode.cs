namespace EntityDeveloper
{
  // What an UpdateWizard does; it picks the wizard's pages (UpdateWizard.AddPages).
  public enum UpdateWizardMode
  {
    CreateNewModel,
    UpdateFromDatabase,
    UpdateToDatabase,
    GenerateCreateScript,
    ImportLanguage,
    ImportDatabase
  }
}
