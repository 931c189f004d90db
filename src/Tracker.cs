using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class Tracker: MonoBehaviour
{
    const string _host = "http://stats.example/app/saveStats.php"; // host
    const string _appID = "APP_ID_PLACEHOLDER"; // id of app on server
    const string _salt = "SALT_PLACEHOLDER"; // salt for md5 hash

    string _deviceID;

    List<TrackInfo> _queue = new List<TrackInfo>();
    int _maxLevel;

    WWW _www;
    float _timer;
    int _id;
    bool _sending; // a CheckConnection is running

    void Awake()
    {
        _deviceID = SystemInfo.deviceUniqueIdentifier; // get device ID
    }

    void Start()
    {
        _www = new WWW(_host); // connect to host
    }

	void Update()
	{
        _timer += FPS.deltaTime * 0.1f;

        if (_timer > 60f && _queue.Count > 0)
        {
            Debug.Log("timed Tracker update");

            StartCoroutine(CheckConnection());
            _timer = 0f;
        }
	}

    IEnumerator CheckConnection()
    {
        if (_queue.Count > 0 && !_sending)
        {
            _sending = true;

            // A failed connection check is asked again, so a device that was offline can send later.
            if (_www.error != null)
                _www = new WWW(_host);

            yield return _www;

            if (_www != null)
            {
                if (_www.error == null)
                {
                    JSONObject _object = new JSONObject(JSONObject.Type.OBJECT);
                    _object.AddField("app", _appID);
                    _object.AddField("datahash", MD5(_deviceID + _salt)); // hash = md5 of DeviceID+salt
                    _object.AddField("userhash", _deviceID);
                    _object.AddField("os", SystemInfo.operatingSystem);
                    _object.AddField("buildType", "webunity");
                    _object.AddField("devicetype", SystemInfo.deviceModel);
                    _object.AddField("maxlevel", _maxLevel);

                    JSONObject _data = new JSONObject(JSONObject.Type.OBJECT);
                    int _sent = _queue.Count;

                    foreach (TrackInfo _track in _queue)
                    {
                        _data.AddField(_track.id.ToString(), _track.Serialize());
                    }

                    if(_data != null)
                    {
                        _object.AddField("levels", _data);

                        string _url = _host + "?data="+ WWW.EscapeURL(_object.print());
                        WWW _trackerRequest = new WWW(_url);
                        yield return _trackerRequest;

                        if (_trackerRequest.error == null)
                        {
                            _queue.RemoveRange(0, _sent); // records queued meanwhile wait for the next send
                            Debug.Log("Track info sent!");
                        }
                        else { Debug.Log("Error, cannot sent track, connection refused"); }
                    }
                }
                else { Debug.Log("Connection not available"); }
            }

            _sending = false;
        }
    }

    /* Hash string to MD5 format.
     * @param strToEncrypt - String for hashing
     * @return hex string of the hash
    */
    public string MD5(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    /* Set max level enabled in game
     * @param _level - max level
    */
    public void SetMaxLevel(int _level)
    {
        _maxLevel = _level;
    }

    /* Track function for information sent to tracking server.
    * @param _levelID - ID of level.
    * @param _reloads - Count of reloading level.
    * @param _levelStars - Stars gained in level.
    * @param _timeStar - Stars gained for time.
    * @return no return
    */
    public void TrackEvent(int _levelID, int _reloads, int _levelStars, int _timeStar)
    {
        _queue.Add(new TrackInfo(_id, _levelID, _reloads, _levelStars, _timeStar));
        _id++;
    }

    /* Track function for information sent to tracking server, sends the queue at once.
    * @param _levelID - ID of level.
    * @param _reloads - Count of reloading level.
    * @param _levelStars - Stars gained in level.
    * @param _timeStar - Stars gained for time.
    * @return no return
    */
    public void TrackEventWithConnection(int _levelID, int _reloads, int _levelStars, int _timeStar)
    {
        _queue.Add(new TrackInfo(_id, _levelID, _reloads, _levelStars, _timeStar));
        StartCoroutine(CheckConnection());
        _id++;
    }
}
