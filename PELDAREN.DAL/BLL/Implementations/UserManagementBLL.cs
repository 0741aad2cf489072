using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PELDAREN.ViewModels.RESTCallViewModels.ModelInput;
using PELDAREN.ViewModels.RESTCallViewModels.ModelOutput;

namespace PELDAREN.DAL.BLL.Implementations
{
    /// <summary>
    /// Calls to the user directory (SIAC), a REST service at the address of appSettings "SiacLoginUrl".
    /// </summary>
    public static class UserManagementBLL
    {
        /// <summary>
        /// Asks the directory whether the user name and password are authentic (a JSON POST of the request body).
        /// A directory that cannot be reached or gives no answer vouches for nobody: the answer is then "not
        /// authentic". Callers wait on the result, so nothing here resumes on the request's context.
        /// </summary>
        public static async Task<SiacLogInCResponseBodyModel> IsExistSiacUserLogin(SiacLogInCRequestBodyModel body)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(ConfigurationManager.AppSettings["SiacLoginUrl"], content).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                    string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<SiacLogInCResponseBodyModel>(json) ?? new SiacLogInCResponseBodyModel();
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is JsonException)
            {
                return new SiacLogInCResponseBodyModel();
            }
        }
    }
}
