/*
 * Reads device replies with LitJson, either mapping base info onto a DeviceInfo or pulling out the
 * verification code.
 */
using AirLinkService.Model;
using LitJson;
using System;

namespace AirLinkService
{
    class ServerCommandParser
    {
        public DeviceInfo GetDevice(string jsonText, DeviceInfo device)
        {
            if (string.IsNullOrEmpty(jsonText) || device == null)
                throw new ArgumentException();

            var jsonData = JsonMapper.ToObject(jsonText);
            if (jsonData == null) return null;

            var result = jsonData["result"];
            if (result == null) return null;

            // The result is compared as text, so a numeric 0 or the string "0" counts as success;
            // any other value leaves the device unchanged, but it is still returned.
            if (result.ToString() == ((int)CommandResult.Succeed).ToString())
            {
                var code = jsonData["code"] == null ? string.Empty : jsonData["code"].ToString();
                var name = jsonData["name"] == null ? string.Empty : jsonData["name"].ToString();
                var description = jsonData["description"] == null ? string.Empty : jsonData["description"].ToString();

                device.Name = name;
                device.Description = description;
                // Keeps the whole reply, re-serialised, for later use.
                device.DeviceJson = jsonData.ToJson();
            }

            return device;
        }

        public string GetVerifyNum(string jsonText)
        {
            if (string.IsNullOrEmpty(jsonText))
                throw new ArgumentException();

            var jsonData = JsonMapper.ToObject(jsonText);
            if (jsonData == null) return null;

            // A null verifynum becomes an empty string, which never matches because
            // abServer_OnTextMessage requires a non-empty AuthoNum.
            if (jsonData["verifynum"] == null)
                return string.Empty;

            return jsonData["verifynum"].ToString();
        }
    }
}
