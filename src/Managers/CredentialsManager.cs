/*
 * Stores and clears the auth token that serves as credentials, keeping it in
 * ProtectedStorageHelper while also blanking the copy held in application settings.
 * CredentialsManager is a lazily created singleton that tests can replace with SetMock; after
 * ResetMock the next Instance read builds a fresh one.
 */
using RenveDex.Helpers;
using System;
using System.Security.Cryptography;

namespace RenveDex.Managers
{
    public class Credentials
    {
        public string Token;

        /// <summary>
        /// The token left empty by ClearPassword or ResetCredentials makes this false.
        /// </summary>
        public bool AreValid
        {
            get
            {
                return !String.IsNullOrEmpty(Token);
            }
        }
    }

    public class CredentialsManager : ICredentialsManager
    {
        private static ICredentialsManager _instance = null;
        public static ICredentialsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CredentialsManager();
                }
                return _instance;
            }
        }
        public static void SetMock(ICredentialsManager mock)
        {
            _instance = mock;
        }
        public static void ResetMock()
        {
            _instance = null;
        }

        public bool SaveCredentials(Credentials credentials)
        {
            // Only protected storage is written: the settings AuthToken is untouched, nothing is
            // saved, and the result is always true.
            ProtectedStorageHelper.AuthToken = credentials.Token; 
            return true;
        }

        public void ClearPassword()
        {
           
            ConfigManager.AppSettings.AuthToken = String.Empty;
            ProtectedStorageHelper.AuthToken = String.Empty; 
          
            ConfigManager.AppSettings.Password = String.Empty;
            ConfigManager.Save();
        }

        public Credentials GetCredentials()
        {
            string token = ProtectedStorageHelper.AuthToken;
           
            Credentials credentials = new Credentials()
            {
                Token = token
           
            };
            return credentials;
        }
        public void ResetCredentials()
        {
           
            ConfigManager.AppSettings.AuthToken = String.Empty;

            ProtectedStorageHelper.AuthToken = String.Empty;
            

            ConfigManager.Save();
        }

 

       
    }

}
