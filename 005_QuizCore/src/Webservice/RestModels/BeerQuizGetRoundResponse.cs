namespace QuizCore.Webservice.RestModels
{
}
