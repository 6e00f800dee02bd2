/*
 * Three explicitly numbered states; zero is Unspecified, which is the enum's default value.
 */
using Microsoft.Win32;
using System.Security.Cryptography;

namespace Devart.Common.Design
{
  enum MonitorState
  {
    Unspecified = 0,
    Primary = 1,
    Secondary = 2,
  }
}
