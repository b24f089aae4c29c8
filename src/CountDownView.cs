/*
 * Plays the level intro. The opening player stands at the spawn point next to a new helicopter,
 * and the camera flies through preset offsets around it, with fades hiding each cut. Then the
 * opening player is swapped for the real player, which stays locked. OnEnter builds the waypoints
 * and the first DOTween sequence, and the end of that sequence starts the AnimationDelay coroutine
 * for the second. Tweens only change fadeAlpha and lookOffset. Update pushes fadeAlpha to the
 * CameraFade each frame, and LateUpdate aims the camera at whichever player object still exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QuavaVan;

    public class CountDownView : BaseView
    {
        private CameraFade m_cameraFade;
        private float fadeAlpha;
        private GameObject m_helicopter;

        GameObject m_openingPlayer;

        GameSceneManager m_gameSceneManager;

        /// <summary>
        /// Camera offsets in the player's frame: x is right, y is world up and z is forward. Entry
        /// 0 is the start pose (1 right, 20 up, 10 behind). Entries 1 to 4 become the four
        /// waypoints; for example, entry 2 puts the camera 5 ahead and half a unit low, looking
        /// back.
        /// </summary>
        Vector3[] cameraOffsetArray = new Vector3[]{
            new Vector3(1f,20f,-10f),
            new Vector3(1f,10f,-10f),
            new Vector3(1f,-0.5f,5f),
            new Vector3(0f,3f,7f),
            new Vector3(0f,3f,0.5f)};

        /// <summary>
        /// Only z is used: it is how far ahead of the tracked player the camera aims, 0 during the
        /// fly-in and 1 after the last cut.
        /// </summary>
        Vector3 lookOffset = new Vector3(0,0,0);

        public override void OnEnter(BaseContext context)
        {
            lookOffset = Vector3.zero;
            // Resets time scale so the tweens and WaitForSeconds run at normal speed.
            Time.timeScale = 1f;
            fadeAlpha = 1f;
            gameObject.SetActive(true);

            base.OnEnter(context);

            // The cast means OnEnter must be given a CountDownContext.
            m_gameSceneManager = ((CountDownContext)context).gameSceneManager;

            m_cameraFade = Camera.main.GetComponent<CameraFade>();
            m_cameraFade.enabled = true;

            m_openingPlayer = m_gameSceneManager.openingPlayer;


			m_openingPlayer.transform.position = m_gameSceneManager.curLevel.playerSpawnPoint.position;
			m_openingPlayer.transform.rotation = m_gameSceneManager.curLevel.playerSpawnPoint.rotation;
			// Keeps only the spawn point's yaw so the model stands upright, then moves it 2.45
			// units behind the spawn point, where the helicopter is placed.
			m_openingPlayer.transform.rotation = Quaternion.Euler(0,m_openingPlayer.transform.eulerAngles.y,0);
			m_openingPlayer.transform.position += -m_openingPlayer.transform.forward*2.45f;
			m_openingPlayer.SetActive(true);
			m_openingPlayer.GetComponent<RoleAnim_BaseController>().enabled = false;
			m_openingPlayer.GetComponent<Animation>().Play("Idle_02");


            // A helicopter from an earlier entry may still be waiting on OnExit's delayed destroy,
            // so it is removed first and only one exists.
            if(m_helicopter != null)
            {
                Destroy(m_helicopter.gameObject);
            }
            m_helicopter = Instantiate(Resources.Load("GameItems/Helicopter")) as GameObject;
            m_helicopter.transform.position = m_gameSceneManager.curLevel.playerSpawnPoint.position;
            m_helicopter.transform.rotation = m_openingPlayer.transform.rotation;

            Camera.main.GetComponent<CameraEffectCtrl>().DestoryAllEffect();
            Vector3 firstCameraPos = m_openingPlayer.transform.position + 
                m_openingPlayer.transform.forward*cameraOffsetArray[0].z + 
                m_openingPlayer.transform.right*cameraOffsetArray[0].x + 
                    Vector3.up*cameraOffsetArray[0].y;
            Camera.main.transform.position = firstCameraPos;
            
            Vector3[] cameraWaypoints = new Vector3[4];
            // Offsets 1 to 4 map to waypoints 0 to 3, all fixed from the opening player's pose at
            // this moment.
            for(int i=1;i<cameraOffsetArray.Length;i++)
            {
                cameraWaypoints[i-1] = m_openingPlayer.transform.position + 
                        m_openingPlayer.transform.forward*cameraOffsetArray[i].z+ 
                        m_openingPlayer.transform.right*cameraOffsetArray[i].x+ 
                        Vector3.up*cameraOffsetArray[i].y;
            }

            AudioManager.Instance.PlayAirscrew();
            // Timeline: alpha goes from 1 to 0 over 0 to 2s while the camera glides to waypoint 0
            // over 0 to 4s. At 3.5s alpha returns to 1 over 0.5s, so fadeAlpha is back at 1 when
            // the coroutine makes its cut at 4s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(
                DOTween.To(()=>fadeAlpha,x=>fadeAlpha = x,0f,2f)
                );
            sequence.Join(
                Camera.main.transform.DOMove(cameraWaypoints[0],4f).SetEase(Ease.Linear)
                );
            sequence.Insert(3.5f,
                DOTween.To(()=>fadeAlpha,x=>fadeAlpha = x,1f,0.5f).OnComplete(()=>
                        {
                            StartCoroutine(AnimationDelay(cameraWaypoints));
                        })
                );
        }
        IEnumerator AnimationDelay(Vector3[] cameraWps)
        {
			// This cut and the player swap happen while fadeAlpha is 1.
			Camera.main.transform.position = cameraWps[1];
			// Destroy takes effect at the end of the frame, so the lines below can still read its
			// rotation. After that, LateUpdate switches to tracking the real player.
			Destroy(m_openingPlayer);

            m_gameSceneManager.player.transform.position = m_gameSceneManager.curLevel.playerSpawnPoint.position;
            m_gameSceneManager.player.transform.rotation = m_gameSceneManager.curLevel.playerSpawnPoint.rotation;
            m_gameSceneManager.player.transform.rotation = Quaternion.Euler(0,m_openingPlayer.transform.eulerAngles.y,0);
            m_gameSceneManager.player.gameObject.SetActive(true);
            m_gameSceneManager.playerLeftFootTrail.SetActive(false);
            m_gameSceneManager.playerRightFootTrail.SetActive(false);
			// Physics and control stay held off: the body is kinematic, the controller and
			// collision helper are disabled and the foot trails are hidden. This view never turns
			// them back on.
			m_gameSceneManager.player.GetComponent<DontGoThroughThings>().enabled = false;
			m_gameSceneManager.player.enabled = false;
            m_gameSceneManager.player.rigidbody.isKinematic = true;

            yield return new WaitForSeconds(0.4f);
            // Second timeline after the 0.4s wait: alpha goes from 1 to 0 over 0.3s while the
            // camera moves to waypoint 2 over 3s. At 3s alpha returns to 1; on completion the
            // camera cuts to waypoint 3, aims 1 unit ahead of the player, and the player's target
            // rotation becomes the spawn rotation. The appended 0.2s InSine tween then drops alpha
            // to 0 from 3.5s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(
                DOTween.To(()=>fadeAlpha,x=>fadeAlpha = x,0f,0.3f)
                );
            sequence.Join(
                Camera.main.transform.DOMove(cameraWps[2],3f).SetEase(Ease.Linear)
                );
            sequence.Insert(3f,
                DOTween.To(()=>fadeAlpha,x=>fadeAlpha = x,1f,0.5f).OnComplete(()=>
                        {
                            Camera.main.transform.position = cameraWps[3];
                            lookOffset.z = 1f;
                            m_gameSceneManager.player.transform.GetChild(0).GetComponent<AnimationEventController>().targetRotation = m_gameSceneManager.curLevel.playerSpawnPoint.rotation;
                        })
                );
            sequence.Append(
                DOTween.To(()=>fadeAlpha,x=>fadeAlpha = x,0f,0.2f).SetEase(Ease.InSine)
            );
        }
        /// <summary>
        /// Runs after this frame's Update calls, so the aim uses the camera position the move tween
        /// just set.
        /// </summary>
        void LateUpdate()
        {
            // Unity's object check turns false once the opening player has been destroyed, which
            // hands tracking to the real player.
            if(m_openingPlayer)
            {
                Camera.main.transform.LookAt(m_openingPlayer.transform.position + 
                    m_openingPlayer.transform.forward * lookOffset.z);
            }
            else if(m_gameSceneManager.player)
            {
                Camera.main.transform.LookAt(m_gameSceneManager.player.transform.position + 
                    m_gameSceneManager.player.transform.forward * lookOffset.z);
            }
        }

        void Update()
        {
            // The tweens only change the field; this is where the value reaches the fade effect.
            if(m_cameraFade)
            {
                m_cameraFade.SetFadeTexAlpha(fadeAlpha);
            }
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
			gameObject.SetActive(false);
            // The helicopter survives 3 more seconds after the view closes.
            Destroy(m_helicopter,3f);
        }

        IEnumerator DelayJump(GameObject player)
        {
            yield return new WaitForSeconds(2f);
            player.GetComponent<AnimationEventController>().targetRotation = m_gameSceneManager.curLevel.playerSpawnPoint.rotation;
            player.GetComponent<Animation>().CrossFade("Jump",0.2f);
        }
    }
