/*
 * JSON payload of a completed single sign-on, with error id, error message, HTTP status and token,
 * each mapped from a camelCase key to a string property.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    [DataContract]
    internal class SingleSignOnCompleteData
    {
        [DataMember(Name = "errorId")]
        public string ErrorId { get; set; }

        [DataMember(Name = "errorMessage")]
        public string ErrorMessage { get; set; }

        [DataMember(Name = "httpStatus")]
        public string HttpStatus { get; set; }

        [DataMember(Name = "token")]
        public string Token { get; set; }

        /// <summary>
        /// Encodes the text as UTF-16 bytes, which DataContractJsonSerializer detects and reads.
        /// Keys absent from the JSON leave their properties null, and a null json throws from
        /// GetBytes.
        /// </summary>
        public static SingleSignOnCompleteData Deserialize(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(SingleSignOnCompleteData));
            using (var memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                return (SingleSignOnCompleteData)serializer.ReadObject(memoryStream);
            }
        }
    }
}
