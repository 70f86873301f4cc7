/*
 * Loads the selected saved account from the registry into SettingsContainer. Each numbered slot
 * value from 1 to Common.ACCOUNT_COUNT holds a login, the "Checked" value holds the number of the
 * chosen slot, and the password is stored under a value named after that login. Only the slot
 * whose number equals "Checked" and whose stored password is non-empty is copied into
 * SettingsContainer.Login and Password.
 */
using System;
using RegistryLib;

namespace gui.Model
{
    class AccountManager
    {
        #region Static functions

        public static void FillGlobalSettings()
        {
            string login = String.Empty;
            string checkedSlot = String.Empty;
            // Any exception from registry access is swallowed, so a failure leaves the settings as
            // they were.
            try
            {
                for (int i = 1; i <= Common.ACCOUNT_COUNT; i++)
                {
                    if (RegistryProcessor.getFromRegistry(Common.REGISTRY_PATH_ACCOUNTS,
                        i.ToString(),
                        ref login,
                        RegistryProcessor.RegistryParts.HKLM_CURRENT_USER) == State.ErrorCode.Success)
                    {
                        if (!String.IsNullOrEmpty(login) && !login.Equals("NotUsed"))
                        {
                            if (RegistryProcessor.getFromRegistry(Common.REGISTRY_PATH_ACCOUNTS,
                                "Checked",
                                ref checkedSlot,
                                RegistryProcessor.RegistryParts.HKLM_CURRENT_USER) == State.ErrorCode.Success)
                            {
                                // The slot number is compared as text, e.g. slot 2 is picked only
                                // when "Checked" holds "2"; an empty value or "None" picks no
                                // slot.
                                if (!String.IsNullOrEmpty(checkedSlot) && !checkedSlot.Equals("None") && i.ToString().Equals(checkedSlot))
                                {
                                    string password = String.Empty;
                                    if (RegistryProcessor.getFromRegistry(Common.REGISTRY_PATH_ACCOUNTS,
                                        login,
                                        ref password,
                                        RegistryProcessor.RegistryParts.HKLM_CURRENT_USER) == State.ErrorCode.Success)
                                    {
                                        if (!String.IsNullOrEmpty(password))
                                        {
                                            gui.Model.SettingsContainer.Login = login;
                                            gui.Model.SettingsContainer.Password = password;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch { }
        }

        #endregion
    }
}
