/*
 * Third-person player controller driven by a CharacterController. Each frame while not paused it
 * picks the step sound from the layer of the ground below and accumulates gravity while the height
 * is changing. It then runs a timed jump, moves and turns from the joystick value or W/A/S/D, and
 * finally applies gravity. Control.Jump is a one-shot request that this script clears. CanHit
 * gates attacks through a one-second coroutine and fires the matching animator trigger. reP and
 * reR hold the spawn pose that CarHit copies on death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Char_TP : MonoBehaviour
{
    public AudioClip walk;
    public AudioClip betonWalk;
    public int energyToHit = 10;
    public int energyToJump = 10;
    
    public float gravityForce;
    public float speedMove;
    public float speedRotation;
    public float jumpTime;
    //Сила прыжка
    public float jumpSpeed;
    //Время прыжка
    private float jumpT;
    //Параметр прыжка
    private int jump;
    //Параметр анимации
    private int anim;
    //сила притяжения
    private float g;
    //контроллер чаарктера
    private CharacterController controller;
    //y в прошлом кадре
    private float previousY;
    //позиция респавна
    public Vector3 reP;
    //поворот респавна
    public Vector3 reR;
    //Громкость шагов
    public float stepsVolume;
    //Анимация
    Animation charAnimation;
    //Наличие атак 
    bool playerAttacks;
    // Звук
    public AudioSource audioSource;
    // Компонент аниматора 
    public Animator plAnimator;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        charAnimation = GetComponent<Animation>();
        controller = GetComponent<CharacterController>();
        anim = 0;
        jump = 0;
        reP = transform.position;
        reR = transform.eulerAngles;
    }

    void Start()
    {
        reP = transform.position;
        reR = transform.eulerAngles;
    }

    void Update()
    {
        if (MainConroller.Instance.pause == false)
        {
            //Проверка текстуры под персонажем. Проигрывать нужный звук.
            RaycastHit hit;
            // Layer 0 under the player selects betonWalk and any other layer selects walk. The
            // clip is only reassigned and restarted when it changes, so playback is not restarted
            // every frame.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit))
            {
                if (hit.collider.gameObject.layer == 0)
                {
                    
                    if (this.audioSource.clip != betonWalk)
                    {
                        this.audioSource.clip = betonWalk;
                        this.audioSource.Play();
                    }
                }
                else
                {
                    if (this.audioSource.clip != walk)
                    {
                        this.audioSource.clip = walk;
                        this.audioSource.Play(); 
                    }
                }
            }   

            // Exact float comparison: an unchanged height resets gravity to gravityForce.
            // Otherwise g grows by gravityForce each frame, e.g. 1, 2, 3 with gravityForce 1, so
            // falling speeds up linearly.
            if (transform.position.y == previousY)
            {
                g = gravityForce;
            }
            else
            {
                g += gravityForce;
            }
            previousY = transform.position.y;

            //Выключение анимации
            anim = 0;

            // A jump starts only with ground within 2 units and no jump in progress. The request
            // flag is cleared either way, so a press made in the air is dropped.
            if (Control.Jump == true || Input.GetKey(KeyCode.Space))
            {
                if (GroundChek() && jump == 0)
                {
                    jump = 1;
                    jumpT = 0;
                }

                Control.Jump = false;
            }
            //Прыжок
            if (jump != 0)
            {
                // The player rises at jumpSpeed for the first half of jumpTime and then only
                // gravity moves it until jumpTime ends. For example, with jumpTime 1 it lifts for
                // 0.5 s and the jump state clears after about 1 s.
                if (jumpT <= jumpTime * 0.5f)
                {
                    controller.Move(transform.up * jumpSpeed * Time.deltaTime);
                }
                else if (jumpT <= jumpTime)
                {
                }
                else
                {
                    jump = 0;
                }

                //Параметр анимации
                anim = 3;
                jumpT += Time.deltaTime;
            }

            // Speed is scaled by the joystick value; with the stick at rest the W, A, S and D keys
            // stand in for it at full deflection.
            if (JoystickTest.JoyXY().y > 0 || Input.GetKey("w"))
            {
                controller.Move(transform.forward * speedMove * Time.deltaTime * JoystickTest.JoyXY().y);
                GetComponent<AudioSource>().volume = 1 * stepsVolume;

                //Увеличенные шаги персонажа
                if (JoystickTest.JoyXY().y > 0.5f)
                {
                    if (this.audioSource.clip == walk)
                    {
                        this.audioSource.pitch = 1.5f + JoystickTest.JoyXY().y;
                    }
                    else
                    {
                        this.audioSource.pitch = 0.1f + JoystickTest.JoyXY().y + UnityEngine.Random.value * 0.1f;
                    }

                    plAnimator.SetFloat("Run", 0.2f);
                }
                else
                {
                    if (this.audioSource.clip == walk)
                    {
                        this.audioSource.pitch = 1f + JoystickTest.JoyXY().y;
                    }
                    else
                    {
                        this.audioSource.pitch = 0.5f + JoystickTest.JoyXY().y;
                    }

                    plAnimator.SetFloat("Run", 0.2f);
                }
            }

            // Backward movement reuses the forward vector, and the negative y value reverses it.
            if (JoystickTest.JoyXY().y < 0 || Input.GetKey("s"))
            {

                controller.Move(transform.forward * speedMove * Time.deltaTime * JoystickTest.JoyXY().y);
                GetComponent<AudioSource>().volume = 1 * stepsVolume;

                    plAnimator.SetFloat("Run", 0.2f);

                anim = 1;
                
            }

            if (JoystickTest.JoyXY().x < 0 || Input.GetKey("a"))
            {
                // Turning rewrites the euler angles with zero pitch and roll. The same x value
                // also strafes sideways at 30% of speedMove.
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + speedRotation * JoystickTest.JoyXY().x * Time.deltaTime, 0);
                controller.Move(transform.right * speedMove * 0.3f * Time.deltaTime * JoystickTest.JoyXY().x);
                anim = 2;
            }

            if (JoystickTest.JoyXY().x > 0 || Input.GetKey("d"))
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + speedRotation * JoystickTest.JoyXY().x * Time.deltaTime, 0);
                controller.Move(transform.right * speedMove * 0.3f * Time.deltaTime * JoystickTest.JoyXY().x);
                anim = 2;
            }

            // Gravity is applied after all input moves, scaled by the accumulated g.
            controller.Move((Vector3.down * g) * Time.deltaTime);

            // Step sound and run animation stop only when neither the joystick nor a key moves the
            // player.
            if (JoystickTest.JoyXY().x == 0 && JoystickTest.JoyXY().y == 0)
            {
                GetComponent<AudioSource>().volume = 0;
                plAnimator.SetFloat("Run", 0);
            }
        }
    }
    // Таймер атаки 
    IEnumerator AttackTimerT()
    {
        // While playerAttacks is true, CanHit refuses new attacks, giving a one-second cooldown.
        playerAttacks = true;
        yield return new WaitForSeconds(1.0f);
        playerAttacks = false;
    }

    void AttackTimer()
    {
        playerAttacks = false; 
    }

    // Может ли игрок совершить атаку
    internal bool CanHit(int id)
    {
        // Условия для атаки
        if (playerAttacks == false)
        {
            
            StartCoroutine(AttackTimerT());
            // Выбор вида атаки
            switch (id)
            {
                case 0:
                    plAnimator.SetTrigger("Attack");
                    break;
                case 1:
                    plAnimator.SetTrigger("AttackDown");
                    break;
                case 2:
                    plAnimator.SetTrigger("Attack");
                    break;
                case 3:
                    plAnimator.SetTrigger("AttackZah");
                    break;
                case 4:
                    plAnimator.SetTrigger("AttackZah2");
                    break;
            }
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Grounded means a downward ray from the pivot hits some collider closer than 2 units.
    /// </summary>
    private bool GroundChek()
    {
        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.distance < 2f)
            {
                return true;
            }
        }

        return false;
    }
}
