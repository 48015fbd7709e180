using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Evolution.Web;

namespace Assets.Scripts.Misc
{
    /// <summary>
    /// Validation helpers plus PBKDF2 password hashing. A stored hash is the string
    /// "iterations:salt:hash", with salt and hash in Base64.
    /// </summary>
    class AccountCreator
    {
        #region Hash

        // The following constants may be changed without breaking existing hashes.
        const int SaltByteSize = 24;
        const int HashByteSize = 24;
        /// <summary>
        /// Only new hashes use this count. IsCorrectPassword reads the count stored in each hash,
        /// so raising it still lets older hashes verify.
        /// </summary>
        const int Iterations = 1300000; //Increase at will...

        // These constants define the encoding and may not be changed.
        const char Delimiter = ':';
        /// <summary>
        /// Field positions in the colon-delimited hash string. Changing them makes existing stored
        /// hashes unreadable.
        /// </summary>
        const int IterationIndex = 0;
        const int SaltIndex = 1;
        const int HashIndex = 2;
        #endregion

        /// <summary>
        /// Starts from Success and ORs in one flag per failing check, so every failure is reported
        /// in a single result.
        /// </summary>
        public static Validation GetValidationCode(string username, string password)
        {
            Validation validationCode = Validation.Success;
            if (!IsValidUsername(username))
                validationCode |= Validation.InvalidUsername;
            if (!IsValidPassword(password))
                validationCode |= Validation.InvalidPassword;

            return validationCode;
        }
        
        public static Validation GetValidationCodePass(string password, string passwordvalidation)
        {
            var validationCode = Validation.Success;
            if (!IsValidPassword(password))
                validationCode |= Validation.InvalidPassword;
            if (!IsValidValidationPassword(password, passwordvalidation))
                validationCode |= Validation.InvalidValidationPassword;
            return validationCode;
        }

        public static Validation GetValidationCode(string username, string email, string password, string passwordValidation)
        {
            Validation validationCode = Validation.Success;
            if (!IsValidUsername(username))
                validationCode |= Validation.InvalidUsername;
            // Email is optional: null or empty passes, and only a non-empty address is matched.
            // This also keeps null away from Regex.IsMatch, which throws on null input.
            if (!string.IsNullOrEmpty(email) && !IsValidEmail(email))
                validationCode |= Validation.InvalidEmail;
            if (!IsValidPassword(password))
                validationCode |= Validation.InvalidPassword;
            if (!IsValidValidationPassword(password,passwordValidation))
                validationCode |= Validation.InvalidValidationPassword;

            return validationCode;
        }

        public static bool IsValidUsername(string username)
        {
            return !string.IsNullOrEmpty(username);
        }

        public static bool IsValidEmail(string email)
        {
            // Matches the whole string. IgnoreCase lets upper-case letters pass the lower-case
            // character classes.
            return Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
        }

        public static bool IsValidPassword(string password)
        {
            return !string.IsNullOrEmpty(password);
        }

        public static bool IsValidValidationPassword(string password, string passwordValidation)
        {
            // An empty confirmation always fails, even when the password is empty too. Otherwise
            // this is an exact, case-sensitive match.
            return !string.IsNullOrEmpty(passwordValidation) && password == passwordValidation;
        }

        public static string CreateHash(string password)
        {
            // Generate a random salt
            RNGCryptoServiceProvider csprng = new RNGCryptoServiceProvider();
            byte[] salt = new byte[SaltByteSize];
            // A fresh salt on every call means the same password gives a different stored string
            // each time.
            csprng.GetBytes(salt);

            // Hash the password and encode the parameters
            byte[] hash = PBKDF2(password, salt, Iterations, HashByteSize);
            // 24 bytes encode to 32 Base64 characters, so the result is "1300000:" followed by 32
            // characters, ":" and 32 more.
            return Iterations.ToString() + Delimiter + Convert.ToBase64String(salt) + Delimiter + Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Computes the PBKDF2-SHA1 hash of a password.
        /// </summary>
        /// <param name="password">The password to hash.</param>
        /// <param name="salt">The salt.</param>
        /// <param name="iterations">The PBKDF2 iteration count.</param>
        /// <param name="outputBytes">The length of the hash to generate, in bytes.</param>
        /// <returns>A hash of the password.</returns>
        private static byte[] PBKDF2(string password, byte[] salt, Int32 iterations, Int32 outputBytes)
        {
            // This constructor uses HMAC-SHA1, so changing it would stop existing hashes from
            // verifying.
            Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations);
            return pbkdf2.GetBytes(outputBytes);
        }

        /// <summary>
        /// Validates a password given a hash of the correct one.
        /// </summary>
        /// <param name="password">The password to check.</param>
        /// <param name="correctHash">A hash of the correct password.</param>
        /// <returns><c>true</c> if the password is correct. <c>false</c> otherwise.</returns>
        public static bool IsCorrectPassword(string password, string correctHash)
        {
            // Extract the parameters from the hash
            char[] delimiter = { Delimiter };
            // correctHash must be in the CreateHash format. Fewer than three parts throws
            // IndexOutOfRangeException, and a bad number or bad Base64 throws FormatException.
            string[] split = correctHash.Split(delimiter);
            Int32 iterations = Int32.Parse(split[IterationIndex]);
            byte[] salt = Convert.FromBase64String(split[SaltIndex]);
            byte[] hash = Convert.FromBase64String(split[HashIndex]);

            // Uses the stored hash length, so hashes created with a different HashByteSize still
            // verify.
            byte[] testHash = PBKDF2(password, salt, iterations, hash.Length);
            return SlowEquals(hash, testHash);
        }

        /// <summary>
        /// Compares two byte arrays in length-constant time. This comparison
        /// method is used so that password hashes cannot be extracted from
        /// on-line systems using a timing attack and then attacked off-line.
        /// </summary>
        /// <param name="a">The first byte array.</param>
        /// <param name="b">The second byte array.</param>
        /// <returns>True if both byte arrays are equal. False otherwise.</returns>
        private static bool SlowEquals(byte[] a, byte[] b)
        {
            // A length mismatch seeds diff with a non-zero value, so arrays of different lengths
            // never compare equal. The loop ORs every byte difference without exiting early.
            UInt32 diff = (UInt32)a.Length ^ (UInt32)b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
                diff |= (UInt32)(a[i] ^ b[i]);
            return diff == 0;
        }
    }
}
