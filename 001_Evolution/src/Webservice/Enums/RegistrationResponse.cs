/*
 * Registration outcomes, valued 0 to 5 in declaration order from Success to Failed.
 */
namespace Evolution.Webservice.Enums
{
    public enum RegistrationResponse
    {
        Success,
        NameAlreadyInUse,
        UserAlreadyRegistered,
        InvalidZipcode,
        NewerVersionRequired,
		Failed,
        /// <summary>
        /// The remaining members are aliases; for example ErrorEmailDuplicate and EmailTaken both
        /// equal UserAlreadyRegistered, value 2.
        /// </summary>
        ErrorNameDuplicate = NameAlreadyInUse,
        ErrorEmailDuplicate = UserAlreadyRegistered,
        ErrorRegistration = Failed,
        ErrorInvalidZipcode = InvalidZipcode,
		Successfull = Success,
		UsernameTaken = NameAlreadyInUse,
		EmailTaken = UserAlreadyRegistered,
		WrongZipcode = InvalidZipcode,
		WrongVersion = NewerVersionRequired,
		UnknownError = Failed,
    }
}
