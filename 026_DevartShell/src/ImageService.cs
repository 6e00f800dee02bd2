/*
 * Builds a shared 16×16 image repository on first access and fills it with image strips described
 * in the registry, under the shell's registry root in Resources\Images. Each subkey there is a
 * strip id that names a resource assembly, a resource name and a transparent color. A failure on
 * one strip is written to the tracer and skips only that strip, so one broken entry does not stop
 * the others from loading.
 */
using System;
using System.Drawing;
using System.Resources;
using Microsoft.Win32;
using Devart.Shell.Utils;
using Devart.Shell.Interfaces;

namespace Devart.Shell
{
  class ImageService
  {
    private static ImageRepository imageRepository;
    public static IImageRepository ImageRepository
    {
      get
      {
        if (imageRepository == null)
          CreateImageRepository();

        return imageRepository;
      }
    }

    private static void CreateImageRepository()
    {
      // The field is assigned before DetectImages runs because that method adds strips through it.
      imageRepository = new ImageRepository(new Size(16, 16));
      DetectImages();
    }

    private static void DetectImages()
    {
      RegistryKey root = null;
      try
      {
        root = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Resources\Images\", false);
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
      }
      if (root == null)
        return;

      string[] stripIds = null;
      try
      {
        stripIds = root.GetSubKeyNames();
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
      }

      try
      {
        if (stripIds != null)
          foreach (string stripIdStr in stripIds)
          {
            RegistryKey stripKey = null;
            try
            {
              stripKey = root.OpenSubKey(stripIdStr, false);
            }
            catch (Exception e)
            {
              Tracer.WriteException(e);
            }
            if (stripKey == null)
              continue;
            try
            {
              // A subkey name that isn't a non-negative integer is traced and skipped, and the
              // finally block still closes its key.
              int stripId = -1;
              try
              {
                stripId = int.Parse(stripIdStr);
                if (stripId < 0)
                  throw new ArgumentException("invalid strip id");
              }
              catch (Exception e)
              {
                Tracer.WriteException(e);
                continue;
              }
              try
              {
                string resourceAssembly = stripKey.GetValue("ResourceAssembly", "") as string;
                string resourceName = stripKey.GetValue("ResourceName", "") as string;
                Color transparentColor = Color.Fuchsia;
                string transparentColorString = stripKey.GetValue("TransparentColor", "Fuchsia") as string;
                // The color may be three numbers separated by comma, dot, semicolon or space,
                // tried in that order; for example "255, 0, 255" splits on commas into
                // Color.FromArgb(255, 0, 255). Anything else, such as the default "Fuchsia", goes
                // through ColorDataConverter.
                string[] comps = transparentColorString.Split(',');
                if (comps.Length != 3)
                {
                  comps = transparentColorString.Split('.');
                  if (comps.Length != 3)
                  {
                    comps = transparentColorString.Split(';');
                    if (comps.Length != 3)
                      comps = transparentColorString.Split(' ');
                  }
                }
                if (comps.Length == 3)
                  transparentColor = Color.FromArgb(int.Parse(comps[0].Trim()), int.Parse(comps[1].Trim()), int.Parse(comps[2].Trim()));
                else
                  transparentColor = (Color)new ColorDataConverter().ConvertFrom(transparentColorString);
                
                imageRepository.AddImageStrip(resourceAssembly, resourceName, stripId, transparentColor);
              }
              catch (Exception e)
              {
                Tracer.WriteException(e);
                continue;
              }
            }
            finally
            {
              stripKey.Close();
            }
          }
      }
      finally
      {
        root.Close();
      }
    }
  }
}
