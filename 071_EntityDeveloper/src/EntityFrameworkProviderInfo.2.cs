/*
 * Supplies fixed provider identity values (GUID, short name, key name) through one shared
 * instance.
 */
using System;
namespace EntityDeveloper {
internal class EntityFrameworkProviderInfo : ProviderInfoBase {
private EntityFrameworkProviderInfo() {
}
public override System.Guid ProviderId {
get {
return new System.Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
}
}
public override string ProviderShortName {
get {
return "EF";
}
}
public override string ProviderKeyName {
get {
return "DOTProviderID";
}
}
/// <summary>
/// The private constructor leaves this as the only place an instance is created.
/// </summary>
static EntityFrameworkProviderInfo() {
Instance = new EntityFrameworkProviderInfo();
}
}
}
