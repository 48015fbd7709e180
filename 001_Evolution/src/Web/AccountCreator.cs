/*
 * Validates account-form input, and hashes and checks passwords with PBKDF2. The GetValidationCode
 * overloads run the IsValid checks and combine every failure into one Validation value, so a
 * caller can report all bad fields at once. CreateHash produces a self-describing
 * iterations:salt:hash string. IsCorrectPassword parses that string back, re-derives a hash from
 * the candidate password using the stored salt, iteration count and length, and compares the two
 * without stopping at the first difference.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Evolution.Web
{
    public class AccountCreator
    {
        // These constants may be changed without breaking existing hashes.
        private const Int32 SaltByteSize = 24;
        private const Int32 HashByteSize = 24;
        /// <summary>
        /// CreateHash runs this many PBKDF2 rounds, while IsCorrectPassword uses the count parsed
        /// from the stored string instead.
        /// </summary>
        private const Int32 Iterations = 1300000;
        private const Char   Delimiter = ':';

        // These constants define the encoding and may not be changed.
        private const Int32 IterationIndex = 0;
        /// <summary>
        /// Field positions in the colon-separated string that CreateHash writes: the iteration
        /// count, then the salt, then the hash.
        /// </summary>
        private const Int32 SaltIndex = 1;
        private const Int32 HashIndex = 2;

        public static Validation GetValidationCode(String username, String password)
        {
            // Starts at Success and ORs in one flag per failed check, so an empty username with an
            // empty password carries both the InvalidUsername and InvalidPassword flags.
            Validation result = Validation.Success;

            if (!IsValidUsername(username)) result |= Validation.InvalidUsername;
            if (!IsValidPassword(password)) result |= Validation.InvalidPassword;

            return result;
        }

        public static Validation GetValidationCodePass(String password, String passwordvalidation)
        {
            Validation result = Validation.Success;

            if (!IsValidPassword(password)){
                result |= Validation.InvalidPassword;
            }
            if (!IsValidValidationPassword(password, passwordvalidation))
            {
                result |= Validation.InvalidValidationPassword;
            }

            return result;
        }

        public static Validation GetValidationCode(String username,String email, String password, String passwordValidation)
        {
            Validation result = Validation.Success;

            if (!IsValidUsername(username)){
                result |= Validation.InvalidUsername;
            }
            // Email is optional here: null or empty skips the format check, which also keeps null
            // away from Regex.IsMatch, since that call throws on null input.
            if (!String.IsNullOrEmpty(email))
            {
                if (!IsValidEmail(email))
                {
                    result |= Validation.InvalidEmail;
                }
            }

            if (!IsValidPassword(password)){
                result |= Validation.InvalidPassword;
            }
            // Checked independently of the password rule, so an empty password with an empty
            // confirmation sets both InvalidPassword and InvalidValidationPassword.
            if (!IsValidValidationPassword(password,passwordValidation))
            {
                result |= Validation.InvalidValidationPassword;
            }

            return result;
        }

        public static bool IsValidUsername(String username)
        {
            // Rejects only null or empty, so a whitespace-only name passes.
            return !String.IsNullOrEmpty(username);
        }

        public static bool IsValidEmail(String email)
        {
            return Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",RegexOptions.IgnoreCase);
        }

        public static bool IsValidPassword(String password)
        {
            return !String.IsNullOrEmpty(password);
        }

        public static bool IsValidValidationPassword(String password, String passwordValidation)
        {
            // String == is an ordinal comparison, so a confirmation that differs only in case
            // fails. An empty pair also fails even though the two strings are equal.
            return !string.IsNullOrEmpty(passwordValidation)&&password == passwordValidation;
        }

        /// <summary>
        /// Example result: "1300000:" plus two Base64 strings of 32 characters each, from 24 bytes of
        /// salt and 24 bytes of hash.
        /// </summary>
        public static String CreateHash(String password)
        {
            // Generate a random salt
            RNGCryptoServiceProvider csprng = new RNGCryptoServiceProvider();
            // A fresh random salt on every call means the same password yields a different string
            // each time, so stored values can only be checked through IsCorrectPassword, not by
            // comparing strings.
            Byte[] salt = new Byte[SaltByteSize];
            csprng.GetBytes(salt);

            // Hash the password and encode the parameters
            Byte[] hash = Pbkdf2(password, salt, Iterations, HashByteSize);
            return Iterations + ":" +
                Convert.ToBase64String(salt) + ":" +
                Convert.ToBase64String(hash);
        }

        private static Byte[] Pbkdf2(String password, Byte[] salt, Int32 iterations, Int32 outputBytes)
        {
            // This Rfc2898DeriveBytes constructor uses HMAC-SHA1 as its pseudorandom function.
            return new Rfc2898DeriveBytes(password, salt, iterations).GetBytes(outputBytes);
        }

        public static Boolean IsCorrectPassword(String password, String correctHash)
        {
            // Extract the parameters from the hash
            Char[] delimiter = { ':' };
            // A string without two ':' separators, with a non-numeric count or with invalid Base64
            // throws here rather than returning false. The test hash is then derived with exactly
            // the stored hash's length, so stored hashes of any size can be verified.
            String[] split = correctHash.Split(delimiter);
            Int32 iterations = Int32.Parse(split[IterationIndex]);
            Byte[] salt = Convert.FromBase64String(split[SaltIndex]);
            Byte[] hash = Convert.FromBase64String(split[HashIndex]);

            // Hash the given password using the same salt & iterations
            Byte[] testHash = Pbkdf2(password, salt, iterations, hash.Length);

            // Compare the results
            return SlowEquals(hash, testHash);
        }

        private static Boolean SlowEquals(Byte[] a, Byte[] b)
        {
            // Different lengths make diff nonzero from the start. The loop never exits early, so
            // its running time does not depend on where the first differing byte lies.
            UInt32 diff = (UInt32)a.Length ^ (UInt32)b.Length;
            for (Int32 i = 0; i < a.Length && i < b.Length; i++)
                diff |= (UInt32)a[i] ^ (UInt32)b[i];
            return diff == 0;
        }
    }
}
