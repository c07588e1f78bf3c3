using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// One radio phrase. messageText is resolved once in the constructor, so it does not follow later
/// changes.
/// </summary>
[System.Serializable]
public class RadioMessage
{
    public int messageClip;
    public string messageText = string.Empty;
    /// <summary>
    /// When true the phrase is spoken before the flight number. Every entry built in startMessages
    /// has it false.
    /// </summary>
    public bool idOnFinal;

    public RadioMessage(int clip , string enText , string ptText , string spText, bool idFinal)
    {
	    messageClip = clip;
	    messageText = MainVars.correctString(enText, ptText, spText);
	    idOnFinal = idFinal;
    }
}

[System.Serializable]
public class PilotVoice
{
    public AudioClip[] voice;
    
    public PilotVoice() {}
}
    
/// <summary>
/// One queued call to playVoice. Entries stay in the list and voiceIndex marks the next one.
/// </summary>
[System.Serializable]
class VoiceBuffer
{
    public int voice;
    public int company;
    public string flight = string.Empty;
    public int message;

    public VoiceBuffer(int tVoice , int tCompany , string tFlight , int tMessage)
    {
        voice = tVoice;
        company = tCompany;
        flight = tFlight;
        message = tMessage;
    }
}

[System.Serializable]
public class VoiceControl : MonoBehaviour
{
    public TextMesh[] labelBoxes;
    public PilotVoice[] numberClips;
    public PilotVoice[] radioClips;
    public PilotVoice[] companyClips;
    public bool isTalking;
    private string radioMessage = string.Empty;
    private float radioMessageTime;
    private float radioMessageLife;
    private RadioMessage[] messageList;
    private AudioSource voiceChn;
    private AudioSource hashChn;
    private List<VoiceBuffer> voiceBuffer = new List<VoiceBuffer>();
    private int voiceIndex;
    
    // Use this for initialization
    public virtual void Start () 
	{
        // Sources are told apart by priority: 128 speaks the clips and 129 plays under the whole
        // message. If no source has the value, the field stays null.
        Component[] Sources = gameObject.GetComponents(typeof(AudioSource));
        for (int iX = 0; iX < Sources.Length; iX++)
        {
            AudioSource TC = (AudioSource)Sources[iX];
            if (TC.priority == 128)
                voiceChn = TC;
            if (TC.priority == 129)
                hashChn = TC;
        }

        for (int iX = 0; iX < labelBoxes.Length; iX++)
	        labelBoxes[iX].richText = true;
	    
	    voiceBuffer.Clear();
	    startMessages();
	}
    
    // Update is called once per frame
    public virtual void Update () 
	{
	    // Only one message runs at a time; the next entry starts once the current text has
	    // expired. The coroutine sets radioMessage before its first yield, so this check already
	    // holds in the same frame.
	    if (radioMessage.Length == 0 && voiceIndex < voiceBuffer.Count)
	    {
            StartCoroutine(playVoice(voiceBuffer[voiceIndex].voice, voiceBuffer[voiceIndex].company, voiceBuffer[voiceIndex].flight, voiceBuffer[voiceIndex].message));
	        voiceIndex++;
	    }
	    if (radioMessage.Length > 0 )
	    {
	        radioMessageTime += Time.deltaTime;
	        // Expiry also clears the subtitles and isTalking.
	        if (radioMessageTime > radioMessageLife)
	        {
	            radioMessage = string.Empty;
	            for (int iX = 0; iX < labelBoxes.Length; iX++)
	                labelBoxes[iX].text = string.Empty;
	            isTalking = false;
	        }
	    }
    }
    
    public virtual int getVoice()
    {
        if (numberClips == null)
            return 0;
        if (numberClips.Length <= 1)
            return 0;
        // Range with int arguments excludes the max, so the result is a valid index.
        return UnityEngine.Random.Range(0,numberClips.Length);
    }

    public virtual void playMessage(int voice, int company, string flight, int messageIndex)
    {
        voiceBuffer.Add(new VoiceBuffer(voice, company, flight, messageIndex));
    }

    /// <summary>
    /// Fills up to six clip slots in speaking order and plays them one after another over hashChn.
    /// The text stays up 2 s longer than the audio.
    /// </summary>
    private System.Collections.IEnumerator playVoice(int voice, int company, string flight, int messageIndex)
    {
        float tVoiceTime = 2;
        string tText = string.Empty;
        // Speeds above normal are reset to 1 while a message plays.
        if (Time.timeScale > 1)
            Time.timeScale = 1;
        if (radioClips.Length > 0)
        {
            AudioClip[] audioClips = new AudioClip[6];
            int iO = 0;
            int tNum = 0;
            if (messageList[messageIndex].idOnFinal)
            {
                // Clips are looked up by messageIndex, so each radioClips entry must follow
                // messageList order.
                audioClips[0] = (AudioClip)radioClips[voice].voice[messageIndex];
                tVoiceTime += audioClips[0].length;
                // A company index without a clip leaves a null slot, which is skipped in both
                // timing and playback.
                if (company < companyClips[voice].voice.Length)
                    audioClips[1] = (AudioClip)companyClips[voice].voice[company];
                else
                    audioClips[1] = null;
                if (audioClips[1] != null)
                    tVoiceTime += audioClips[1].length;
                iO = 3;
                // Characters 3 to 6 of flight must be digits, each picking a number clip, so
                // flight needs at least 7 characters.
                while (iO < 7)
                {
                    tNum = Int32.Parse(flight.Substring(iO, 1));
                    audioClips[iO - 1] = numberClips[voice].voice[tNum];
                    tVoiceTime += audioClips[iO - 1].length;
                    iO++;
                }
                tText = messageList[messageIndex].messageText + " " + flight;
            }
            else
            {
                if (company < companyClips[voice].voice.Length)
                    audioClips[0] = companyClips[voice].voice[company];
                else
                    audioClips[0] = null;
                if (audioClips[0] != null)
                    tVoiceTime += audioClips[0].length;
                iO = 3;
                while (iO < 7)
                {
                    tNum = Int32.Parse(flight.Substring(iO, 1));
                    audioClips[iO - 2] = numberClips[voice].voice[tNum];
                    tVoiceTime += audioClips[iO - 2].length;
                    iO++;
                }
                audioClips[5] = (AudioClip)radioClips[voice].voice[messageIndex];
                tVoiceTime += audioClips[5].length;
                tText = flight + " " + messageList[messageIndex].messageText;
            }
            radioMessageTime = 0;
            radioMessageLife = tVoiceTime;
            radioMessage = tText;
            // Subtitles show even when voices are off; isTalking is set only when audio plays.
            if (MainVars.pilotSubtitles)
            {
                for (int iX = 0; iX < labelBoxes.Length; iX++)
                    labelBoxes[iX].text = tText;
            }
            if (MainVars.pilotVoices && radioClips.Length > 0)
            {
                isTalking = true;

                hashChn.Play();
                for (int iX = 0; iX < audioClips.Length; iX++)
                {
                    if (audioClips[iX] != null)
                    {
                        // Each clip replaces the previous one, and the coroutine waits for its
                        // length before the next.
                        voiceChn.Stop();
                        voiceChn.clip = (AudioClip)audioClips[iX];
                        voiceChn.Play();
                        yield return new WaitForSeconds(audioClips[iX].length);
                    }
                }
                hashChn.Stop();
            }
        }
        else
        {
            if (messageList[messageIndex].idOnFinal)
                tText = messageList[messageIndex].messageText + " " + flight;
            else
                tText = flight + " " + messageList[messageIndex].messageText;
            radioMessageTime = 0;
            // With no radio clips the text stays up for 4 s.
            tVoiceTime += 2;
            radioMessageLife = tVoiceTime;
            radioMessage = tText;
            if (MainVars.pilotSubtitles)
            {
                for (int iX = 0; iX < labelBoxes.Length; iX++)
                    labelBoxes[iX].text = tText;
            }
        }
    }
    
    private void startMessages()
    {
        // Index order must match the clip order in each radioClips entry, since playVoice looks
        // both up by messageIndex.
        messageList = new RadioMessage[15];
        messageList[0] = new RadioMessage(0 , "IS ON FINAL" , "NA FINAL" , "EN LA FINAL" , false);
        messageList[1] = new RadioMessage(1 , "IS GOING AROUND" , "ARREMETENDO" , "ARREMETIENDO" , false);
        messageList[2] = new RadioMessage(2 , "IS WAITING FOR A GATE" , "AGUARDANDO PORTÃO" , "ESPERANDO PARKING" , false);
        messageList[3] = new RadioMessage(3 , "IS READY FOR PUSHBACK" , "PRONTO PARA O PUSHBACK" , "LISTO PARA PUSHBACK" , false);
        messageList[4] = new RadioMessage(4 , "IS READY FOR TAXI" , "PRONTO PARA O TAXI" , "LISTO PARA EL TAXI" , false);
        messageList[5] = new RadioMessage(5 , "IS READY FOR TAKEOFF" , "PRONTO PARA DECOLAGEM" , "LISTO PARA EL DESPEGUE" , false);
        messageList[6] = new RadioMessage(6 , "IS TAKING OFF" , "INICIANDO DECOLAGEM" , "INICIANDO EL DESPEGUE" , false);
        messageList[7] = new RadioMessage(7 , "IS HOLDING POSITION" , "AGUARDANDO POSIÇÃO" , "AGUARDAR EN POSICION" , false);
        messageList[8] = new RadioMessage(8 , "IS CONTINUING TAXI" , "CONTINUANDO O TAXI" , "CONTINUANDO EL TAXI" , false);
        messageList[9] = new RadioMessage(9 , "ROGER" , "ENTENDIDO" , "ENTENDIDO" , false);
        messageList[10] = new RadioMessage(10 , "IS PUSHING BACK" , "INICIANDO O PUSHBACK" , "INICIANDO EL PUSHBACK" , false);
        messageList[11] = new RadioMessage(11 , "IS TAXIING TO THE GATES" , "TAXIANDO PARA O PATIO" , "TAXEANDO PARA EL PATIO" , false);
        messageList[12] = new RadioMessage(12 , "ABORTING TAKEOFF" , "ABORTANDO DECOLAGEM" , "ABORTANDO EL DESPEGUE" , false);
        messageList[13] = new RadioMessage(13 , "ALIGN AND HOLD POSITION" , "ALINHAR E MANTER" , "ALINEAR Y ESPERAR" , false);
        messageList[14] = new RadioMessage(14 , "WAITING TO CROSS RUNWAY" , "AGUARDANDO PARA O CRUZAMENTO" , "ESPERANDO AL CRUZAMIENTO" , false);
    }
}
