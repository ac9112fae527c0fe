/*
 * Drives the gameplay background around the knife: it masks the knife while ground is visible,
 * scales and fades a shadow by knife height each frame, plays particles and a fading crack where
 * the knife sticks, and shakes the camera on landing. knifeRect must be set before the shadow or
 * crack can work, because both measure the knife from that rect and its setter records the resting
 * height.
 */
using CodeWriter.Async;
using CodeWriter.Tweening;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;
using UnityEngine.UI;
using Utilities.CameraShake;

namespace Assets.game.views.background
{
    public sealed class BackgroundView: UIAnimatedView<IBackgroundModel>
    {
        [Header( "knife" )]
        public RectMask2D m_knifeMask;
        public GameObject m_knifeRoot;

        public GameObject knifeParent { get { return m_knifeRoot; } }

        [Header( "particles" )]
        public RectTransform m_groundParticlesRoot;
        public ParticleSystem m_groundParticles;
        public RectTransform m_failParticlesRoot;
        public ParticleSystem m_failParticles;

        [Header( "trail" )]
        public TrailGroup m_trail;
        public float m_trailMinAngle;
        public float m_trailMaxAngle = 270f;

        public TrailGroup trail { get { return m_trail; } }
        public float trailMinAngle { get { return m_trailMinAngle; } }
        public float trailMaxAngle { get { return m_trailMaxAngle; } }

        private RectTransform m_knifeRect;
        public RectTransform knifeRect
        {
            get { return m_knifeRect; }
            set
            {
                m_knifeRect = value;
                // Records the knife's world Y at assignment as the resting height for the shadow;
                // assigning null resets it to 0.
                m_knifeInitialPositionY = m_knifeRect ? m_knifeRect.position.y : 0f;
            }
        }

        [Header( "effects" )]
        public Image m_crack;
        public float m_crackLifetime = 1f;
        public float m_crackHideDuration = 0.4f;
        public Vector2 m_crackOffset;
        public Image m_shadow;
        public float m_shadowDistance;
        public float m_shadowOffset = 0.05f;
        private Vector2 m_shadowInitialSize;
        private Color m_shadowInitialColor;
        private float m_knifeInitialPositionY;

        private TweenBase m_crackLifeTween = Tween.idle();
        private TweenBase m_crackHideTween = Tween.idle();

        /// <summary>
        /// Reused corner buffer; GetWorldCorners fills it in the order bottom-left, top-left,
        /// top-right, bottom-right.
        /// </summary>
        private readonly Vector3[] m_corners = new Vector3[4];
        
        public CameraShake m_shake;

        private int m_groundLayer;
        
        protected override void Awake()
        {
            base.Awake();

            // Shows the crack at full alpha, holds for m_crackLifetime (read once here), then
            // starts the fade tween.
            m_crackLifeTween = Tween.sequence
            (
                Tween.invoke( () => SetCrackAlpha( 1f ) ),
                Tween.delay( m_crackLifetime ),
                Tween.invoke( () => HideCrack() )
            );

            // The start alpha is read when the fade runs, so it always fades from the crack's
            // current alpha.
            m_crackHideTween = Tween.fromTo
            (
                () => m_crack.color.a,
                () => 0f,
                m_crackHideDuration,
                null,
                val => SetCrackAlpha( val )
            );

            // Authored shadow size and color are kept so UpdateShadow scales from them instead of
            // compounding its own output.
            m_shadowInitialSize = m_shadow.rectTransform.sizeDelta;
            m_shadowInitialColor = m_shadow.color;
            
            // Turns the layer index into a bitmask for the raycast in ShowCrack.
            m_groundLayer = 1 << LayerMask.NameToLayer ( "Ground" );
        }

        protected override void Render()
        {
            var isGroundEnabled = this.model.isGroundVisible.value;
            m_knifeMask.enabled = isGroundEnabled;
        }

        protected override void Activate()
        {
            SetCrackAlpha( 0f );
        }

        protected override void Deactivate()
        {
            trail.ClearSystem( false );
        }

        private void Update()
        {
            UpdateShadow();
        }

        private void UpdateShadow()
        {
            if ( !knifeRect ) return;
            knifeRect.GetWorldCorners( m_corners );
            var point = (m_corners[ 0 ] + m_corners[ 2 ]) / 2f;
            var height = Mathf.Max( 0f, point.y - m_knifeInitialPositionY );
            // Maps height logarithmically. At height 0 with offset 0.05, log10 is about -1.3 and
            // clamps to 0, which hides the shadow; when height * m_shadowDistance + offset reaches
            // 10, the factor is 1, giving the authored size and alpha.
            var sizeM = Mathf.Max( 0f, Mathf.Log10( height * m_shadowDistance + m_shadowOffset ) );
            m_shadow.rectTransform.sizeDelta = m_shadowInitialSize * sizeM;
            var color = m_shadowInitialColor;
            color.a *= sizeM;
            m_shadow.color = color;
        }

        public void OnGrounded( bool success, bool perfect )
        {
            // Failure outranks perfect; each outcome plays its own named shake preset.
            if ( !success )
            {
                m_shake.Shake( "fail" );
                return;
            }
            
            if ( perfect )
            {
                m_shake.Shake( "perfect" );
                return;
            }

            m_shake.Shake( "success" );
        }

        public void OnKnifeFlying()
        {
            // A crack still in its hold is cut short and starts fading once the knife flies again.
            if ( m_crackLifeTween.isRunning )
            {
                m_crackLifeTween.Cancel();
                HideCrack();
            }
        }

        public void OnKnifeFree( Vector3 point )
        {
            // The particle system is optional; the root moves first so the burst plays at the
            // given point.
            if ( m_failParticles )
            {
                this.m_failParticlesRoot.position = point;
                this.m_failParticles.Play();
            }
        }

        public void OnKnifeFreeze( Vector3 point )
        {
            if ( m_groundParticles )
            {
                this.m_groundParticlesRoot.position = point;
                this.m_groundParticles.Play();
            }

            ShowCrack( point );
        }

        private void ShowCrack( Vector3 point )
        {
            // Stops a running fade so the new crack appears at full alpha.
            if ( m_crackHideTween.isRunning )
                m_crackHideTween.Cancel();

            knifeRect.GetWorldCorners( m_corners );
            var crackPoint = m_crack.transform.parent.InverseTransformPoint( point );
            // Takes the midpoint of the knife's bottom edge raised one world unit, so the 10-unit
            // downward ray starts above the ground it should hit.
            var knifePoint = (m_corners[ 0 ] + m_corners[ 3 ]) / 2f + Vector3.up;
            var info = Physics2D.Raycast( knifePoint, Vector2.down, 10f, m_groundLayer );
            var groundPoint = m_crack.transform.parent.InverseTransformPoint( info.point );
            // The crack sits halfway between the freeze point and the ground hit, both in the
            // crack parent's local space.
            crackPoint = (groundPoint + crackPoint) / 2f;
            // The vertical offset runs along the knife's up axis, stretched by 1/cos of its tilt;
            // at 60 degrees the offset doubles.
            var offsetted = crackPoint + knifeRect.up * m_crackOffset.y / Mathf.Cos( knifeRect.eulerAngles.z * Mathf.Deg2Rad );
            m_crack.transform.localPosition = offsetted;
            gameObject.StartTween( m_crackLifeTween );
        }

        private void HideCrack()
        {
            gameObject.StartTween( m_crackHideTween );
        }

        private void SetCrackAlpha( float val )
        {
            var color = m_crack.color;
            color.a = val;
            m_crack.color = color;
        }
    }
}
