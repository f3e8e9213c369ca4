/*
 * Sends the app's web API calls over HttpClient and turns failed responses into typed exceptions.
 * Get, GetBytes, Post and PostAsString each build and dispose a fresh client against BaseUrl, send
 * an Accept header with the version (PDF for GetBytes, JSON otherwise), add a Bearer header when a
 * token is given, and fill the {0} slot of the uri with _VERSION. On an error status the
 * string-returning calls hand the status and body to ThrowException, which always throws. oAuth
 * signs in with Basic credentials, and GetProviderImageUri only builds a string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class HttpService
    {
        /// <summary>
        /// _VERSION replaces {0} in every request uri, so "api/v{0}/items" becomes "api/v1/items";
        /// _FULLVERSION goes into the Accept header's version parameter.
        /// </summary>
        public const string _VERSION = "1";
        public const string _FULLVERSION = "1.0";

        /// <summary>
        /// These three are read from Settings once, when the class is first initialized. A later
        /// change to Settings.DefaultWebApi or Settings.TimeoutDefault is not seen unless these
        /// public fields are assigned again. Only oAuth applies TimeoutDefault.
        /// </summary>
        public static string BaseUrl = $"https://{Settings.DefaultWebApi}/";
        public static string Host = $"{Settings.DefaultWebApi}";
        public static TimeSpan TimeoutDefault = TimeSpan.FromSeconds(Settings.TimeoutDefault);

        public const string _findAProviderUrl = "https://www.medgroup.example/FindAProvider/ProviderImage/";

        /// <summary>
        /// Returns the body text for a success status; any other status ends in an exception from
        /// ThrowException. Because the uri passes through string.Format, a literal brace in it must
        /// be doubled.
        /// </summary>
        public static async Task<string> Get(string uri, string accessToken = "")
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(BaseUrl);
                MediaTypeWithQualityHeaderValue thisMediaType;
                MediaTypeWithQualityHeaderValue.TryParse($"application/json; version={_FULLVERSION}", out thisMediaType);

                client.DefaultRequestHeaders.Host = Host;
                client.DefaultRequestHeaders.Accept.Add(thisMediaType);
                if (!string.IsNullOrEmpty(accessToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }
                var response = await client.GetAsync(string.Format(uri, _VERSION));
                // The body is read before the status check so ThrowException can put the server's
                // error text into the exception it raises.
                var responseContent = response.Content.ReadAsStringAsync().Result;
                try
                {
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception e)
                {
                    ThrowException(response, responseContent);
                }
                return responseContent;
            }
        }

        /// <summary>
        /// Fetches raw bytes with a PDF Accept header. GetByteArrayAsync throws on a non-success
        /// status, and every failure, network or status, becomes an InternalErrorException with a
        /// fixed message, so the status and body are not passed on.
        /// </summary>
        public static async Task<byte[]> GetBytes(string uri, string accessToken = "")
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(BaseUrl);
                MediaTypeWithQualityHeaderValue thisMediaType;
                MediaTypeWithQualityHeaderValue.TryParse($"application/pdf; version={_FULLVERSION}", out thisMediaType);

                client.DefaultRequestHeaders.Host = Host;
                client.DefaultRequestHeaders.Accept.Add(thisMediaType);
                if (!string.IsNullOrEmpty(accessToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }
                try
                {
                    var response = await client.GetByteArrayAsync(string.Format(uri, _VERSION));
                    return response;
                }
                catch(Exception e)
                {
                    throw new InternalErrorException("Document was not loaded successfully.");
                }
            }
        }

        /// <summary>
        /// A non-empty jsonDataStr is sent as is and jsonData is ignored; otherwise jsonData is
        /// serialized, so jsonData must not be null when jsonDataStr is empty. Error statuses go
        /// through ThrowException as in Get.
        /// </summary>
        public static async Task<string> Post(string uri, JObject jsonData, string accessToken = "", string jsonDataStr = "")
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(BaseUrl);
                MediaTypeWithQualityHeaderValue thisMediaType;
                MediaTypeWithQualityHeaderValue.TryParse($"application/json; version={_FULLVERSION}", out thisMediaType);

                client.DefaultRequestHeaders.Host = Host;
                client.DefaultRequestHeaders.Accept.Add(thisMediaType);
                if (!string.IsNullOrEmpty(accessToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }
                if(string.IsNullOrEmpty(jsonDataStr))
                {
                    jsonDataStr = jsonData.ToString();
                }
                var content = new StringContent(jsonDataStr, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(string.Format(uri, _VERSION), content);
                var responseContent = response.Content.ReadAsStringAsync().Result;
                try
                {
                    response.EnsureSuccessStatusCode();
                }
                catch(Exception e)
                {
                    ThrowException(response, responseContent);
                }
                return responseContent;
            }
        }

        /// <summary>
        /// Posts a ready-made JSON string. Unlike Get and Post, the send itself is inside the try,
        /// so every failure is first reported to Xamarin.Insights together with the unformatted
        /// uri.
        /// </summary>
        public static async Task<string> PostAsString(string uri, string data, string accessToken = "")
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(BaseUrl);
                MediaTypeWithQualityHeaderValue thisMediaType;
                MediaTypeWithQualityHeaderValue.TryParse($"application/json; version={_FULLVERSION}", out thisMediaType);

                client.DefaultRequestHeaders.Host = Host;
                client.DefaultRequestHeaders.Accept.Add(thisMediaType);
                if (!string.IsNullOrEmpty(accessToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }
                var content = new StringContent(data, Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;
                string responseContent = "";
                try
                {
                    response = await client.PostAsync(string.Format(uri, _VERSION), content);
                    responseContent = response.Content.ReadAsStringAsync().Result;
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception e)
                {
                    Dictionary<string, string> thisReport = new Dictionary<string, string>();
                    thisReport.Add("Exception from URI: ", uri);
                    Xamarin.Insights.Report(e, thisReport, Xamarin.Insights.Severity.Error);
                    // A null response means the request never completed, as with a network error,
                    // so the original exception is rethrown unchanged; otherwise the status is
                    // mapped by ThrowException.
                    if (response == null)
                    {
                        throw;
                    }
                    ThrowException(response, responseContent);
                }
                return responseContent;
            }
        }

        /// <summary>
        /// Maps an error response to an exception and never returns normally: each case either
        /// throws or breaks out to the InternalErrorException at the end. A 500 gives
        /// InternalServerErrorException, while 402, 405, 406, 407 and any unlisted status give
        /// InternalErrorException carrying the body.
        /// </summary>
        private static void ThrowException(HttpResponseMessage response, string responseContent)
        {
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    throw new BadRequestException(responseContent);
                case System.Net.HttpStatusCode.RequestTimeout:
                    throw new System.TimeoutException(responseContent);
                case System.Net.HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException(responseContent);
                case System.Net.HttpStatusCode.Forbidden:
                    throw new ForbiddenException(responseContent);
                case System.Net.HttpStatusCode.NotFound:
                    throw new NotFoundException(responseContent);
                // A 417 body is read as an AuthResult. Only when its token_type parses to Bearer
                // is the new token stored through App.SetToken and ExpectationFailedException
                // thrown with validation_text; any other token type falls through to
                // InternalErrorException.
                case System.Net.HttpStatusCode.ExpectationFailed:
                    AuthResult thisAuthResult = JsonConvert.DeserializeObject<AuthResult>(responseContent);
                    AuthTypeEnum thisAuthType;
                    if (Enum.TryParse(thisAuthResult.token_type, out thisAuthType))
                    {
                        if (thisAuthType == AuthTypeEnum.Bearer)
                        {
                            // expires_in is in seconds: 3600 gives a 60-minute span, so the token
                            // is stored as expiring one hour after the current UTC time.
                            TimeSpan thisSpan = TimeSpan.FromSeconds(thisAuthResult.expires_in);
                            DateTime thisExpiration = DateTime.UtcNow.AddMinutes(thisSpan.TotalMinutes);

                            App.SetToken(thisAuthResult.access_token, thisExpiration, thisAuthType);
                            throw new ExpectationFailedException(thisAuthResult.validation_text);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                case System.Net.HttpStatusCode.PaymentRequired:
                    break;
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    break;
                case System.Net.HttpStatusCode.NotAcceptable:
                    break;
                case System.Net.HttpStatusCode.ProxyAuthenticationRequired:
                    break;
                default:
                    if(response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        throw new InternalServerErrorException(responseContent);
                    }
                    break;
            }
            throw new InternalErrorException(responseContent);
        }

        /// <summary>
        /// Signs in with a Basic header holding base64 of "username:password" and an empty POST
        /// body. Unlike the other calls it sets the client timeout and sends no explicit Host
        /// header. A 400 returns an empty string instead of throwing, so callers must test for "";
        /// other error statuses go to ThrowException.
        /// </summary>
        public static async Task<string> oAuth(string uri, string username, string password)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(BaseUrl);
                client.Timeout = TimeoutDefault;
                MediaTypeWithQualityHeaderValue thisMediaType;
                MediaTypeWithQualityHeaderValue.TryParse($"application/json; version={_FULLVERSION}", out thisMediaType);

                client.DefaultRequestHeaders.Accept.Add(thisMediaType);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", username, password))));

                var response = await client.PostAsync(string.Format(uri, _VERSION), new StringContent(string.Empty));
                var responseContent = response.Content.ReadAsStringAsync().Result;
                try
                {
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception e)
                {
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest:
                            responseContent = string.Empty;
                            break;
                        default:
                            ThrowException(response, responseContent);
                            break;
                    }
                }
                return responseContent;
            }
        }

        /// <summary>
        /// Appends the id to _findAProviderUrl, so imageId 42 yields that prefix followed by "42".
        /// </summary>
        public static string GetProviderImageUri(int imageId)
        {
            return $"{_findAProviderUrl}{imageId.ToString()}";
        }
    }
}
