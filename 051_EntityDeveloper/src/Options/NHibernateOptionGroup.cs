/*
 * Stores the single NHibernateAssembliesPath option, default empty, in a fixed registry subkey
 * under the current user, ignoring the key passed in. Save first deletes every value in that
 * subkey, then opens or creates it and writes the group's values. Load opens it read-only and
 * reads them back. Exceptions from the base calls are traced, not rethrown, and the key is closed
 * either way.
 */
using System;

using Microsoft.Win32;

using Devart.Shell.Utils;

namespace EntityDeveloper.Options {
  internal class NHibernateOptionGroup : SimpleOptionGroup {
    public NHibernateOptionGroup() {
      AddOption("NHibernateAssembliesPath", "");
    }

    public override void Save(RegistryKey key) {
      string subkey = @"Software\Devart\Entity Developer for EntityDAC\Options\NHibernateOptions";

      key = Registry.CurrentUser.OpenSubKey(subkey, true);
      if (key != null) {
        string[] names = key.GetValueNames();
        if (names != null) {
          foreach (string name in names) {
            try {
              // Errors are swallowed per value, so one value that cannot be deleted does not stop
              // the rest.
              key.DeleteValue(name, false);
            } catch {
            }
          }
        }
        key.Close();
      }

      key = Registry.CurrentUser.CreateSubKey(subkey);
      if (key != null) {
        try {
          base.Save(key);
        } catch (Exception exception) {
          Tracer.WriteException(exception);
        } finally {
          key.Close();
        }
      }
    }

    public override void Load(RegistryKey key) {
      try {
        string subkey = @"Software\Devart\Entity Developer for EntityDAC\Options\NHibernateOptions";
        key = Registry.CurrentUser.OpenSubKey(subkey);
      } catch (Exception exception) {
        Tracer.WriteException(exception);
      }

      if (key != null) {
        try {
          base.Load(key);
        } catch (Exception exception) {
          Tracer.WriteException(exception);
        } finally {
          key.Close();
        }
      }
    }
  }
}
