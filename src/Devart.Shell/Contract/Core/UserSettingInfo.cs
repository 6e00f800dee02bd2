using System;

namespace Devart.Shell
{
    /// One category of user settings and the module that stores it (empty id: the option service).
    public struct UserSettingInfo
    {
        public string Category;
        public Guid ModuleId;

        public static readonly UserSettingInfo Empty = new UserSettingInfo();

        public static bool IsEmpty(UserSettingInfo info)
        {
            return info.Category == null && info.ModuleId == Guid.Empty;
        }
    }
}
