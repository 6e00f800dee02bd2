/*
 * A contract for any object that carries an Oid identifier it can both read and write.
 */
using Devart.ObjectModel;

namespace EntityDeveloper
{
  public interface IOidHolder
  {
    Oid Oid { get; set; }
  }
}
