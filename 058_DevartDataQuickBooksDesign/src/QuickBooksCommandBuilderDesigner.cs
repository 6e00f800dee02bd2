using System.ComponentModel;
using System.Windows.Forms;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the Designer for <see cref="QuickBooksCommandBuilder"/> component.
  /// </summary>
  public class QuickBooksCommandBuilderDesigner : CommandBuilderDesigner
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksCommandBuilderDesigner"/> class.
    /// </summary>
    public QuickBooksCommandBuilderDesigner()
    {
    }

    /// <summary>
    /// Gets a value indicating whether commandbuilder supports quoting.
    /// </summary>
    /// <value>
    /// <b>True</b> if commandbuilder supports quoting; otherwise <b>false</b>.
    /// </value>
    /// <seealso cref="CommandBuilderDesigner.QuotingSupport"/>
    protected override bool QuotingSupport
    {
      // Always true, so the designer offers identifier quoting options for this command builder.
      get
      {
        return true;
      }
    }
  }
}
